// The start: `dotnet run --project example -- CATEGORY LEVEL`, then one command a line on standard
// input (see Layout.Command). The level-select screen would set the category and level.
using System;
using System.Collections.Generic;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: dotnet run --project example -- CATEGORY LEVEL");
            return 1;
        }
        StaticVariables.CatergorySelect = int.Parse(args[0]);
        StaticVariables.CurrentLevel = int.Parse(args[1]);
        Layout layout = new Layout();
        Print(layout.Start());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                Print(layout.Command(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("  exception: " + (e.InnerException ?? e).Message);
            }
        }
        return 0;
    }

    static void Print(List<string> lines)
    {
        foreach (string line in lines)
        {
            Console.WriteLine("  " + line);
        }
    }
}
