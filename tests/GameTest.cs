using System.Collections.Generic;
using System.IO;
using System.Linq;
using GSSAndroidInApp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's layout afresh, with new PlayerPrefs and StaticVariables as they
/// are when the game starts, and drives it as the example does.
/// </summary>
public abstract class GameTest
{
    protected Layout Game;

    protected GameTest()
    {
        File.Delete("PlayerPrefs.txt");
        typeof(StaticVariables).TypeInitializer.Invoke(null, null);
        AndroidInAppPurchases.TestPays = false;
    }

    /// <summary>Writes the save file, picks category and level, and starts the scene.</summary>
    protected List<string> Start(int category, int level, params string[] prefs)
    {
        File.WriteAllLines("PlayerPrefs.txt", prefs);
        StaticVariables.CatergorySelect = category;
        StaticVariables.CurrentLevel = level;
        Game = new Layout();
        return Game.Start();
    }

    protected List<string> Tap(string command) => Game.Command(command);

    protected static GameObject Obj(string name) => Layout.Named(name);

    protected static bool Shown(string name) => Obj(name).activeSelf;

    protected static string TextOf(string name) => Obj(name).GetComponent<Text>().text;

    protected static Vector3 At(string name) => Obj(name).transform.localPosition;

    protected static int Pref(string key) => PlayerPrefs.GetInt(key);
}
