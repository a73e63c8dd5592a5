// The host's part (what Unity and its scene would do): builds the plainest layout the scripts need,
// taps their handlers by name, runs frames and reports what changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GSSAndroidInApp;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the two script components the handlers live on; the constructor lays the scene out, Start
/// runs the first frames, and each Command applies one tap or scan and then reports the lines whose
/// Snapshot value changed.
/// </summary>
public class Layout
{
    /// <summary>Where two scripts name one thing twice, it is one object, under the second name.</summary>
    static readonly Dictionary<string, string> SameObject = new Dictionary<string, string>
    {
        ["TotalCoins"] = "TotalCoinsText",
        ["LevelTarget"] = "LevelTargetPopup",
        ["CustomerList"] = "CustomersList",
    };

    /// <summary>
    /// These popups start at local position (0, -800, 0), below the screen; the tests read that as
    /// closed and (0, 0, 0) as slid in.
    /// </summary>
    static readonly string[] Sliding = { "LevelTargetPopup", "StorePopup", "SpecialPopup", "PausePopup" };

    /// <summary>
    /// Each of these gets three child widgets, NAME/0 to NAME/2, so childCount and GetChild have
    /// something to return; the tests look for BarCodeMenu/2, for example.
    /// </summary>
    static readonly string[] Menus = { "AtmMenu", "BarCodeMenu", "NFCMEnu" };

    /// <summary>What the scripts show with SetActive(true), hidden until they do.</summary>
    static readonly string[] Hidden =
    {
        "BG1", "BG2", "BG3", "BG4", "BG5", "TargetText1", "TargetText2", "specialBtn", "specialCoinsBtn",
        "AtmMenu", "BarCodeMenu", "NFCMEnu", "CoinsBuyBtn", "NotEnoughText", "unlockPopup", "ATMIcon", "NFCIcon",
        "BarCodeMachineIcon", "NotEnoughObj", "TransBG", "PausePopup", "settingHomeBtn", "MusicBtn", "SoundBtn",
        "LoadingScreen", "InAppMain", "PowerUpMain", "PaymentMain", "backButtonStore",
    };

    /// <summary>
    /// Kept public so tests can call a handler straight away, without a Command and its 3.5 s of
    /// frames.
    /// </summary>
    public readonly LevelTargetScript Level;
    public readonly StoreScript Store;

    /// <summary>Loads the scene: the scripts start on the first frame that Start or Command runs.</summary>
    public Layout()
    {
        // The scene must start from nothing, because tests build several Layouts in a row;
        // PlayerPrefs and StaticVariables are left as they are and are reset by the caller.
        Engine.Reset();
        GameObject manager = new GameObject("GameManager");
        Level = manager.AddComponent<LevelTargetScript>();
        Store = manager.AddComponent<StoreScript>();
        // The coin goals sit on their own object, apart from GameManager.
        new GameObject("CalculationManager").AddComponent<calculationScript>();
        // The machine gets a collider and a BarCodeScreen child; "scan" enables that collider and
        // sends OnTriggerEnter2D to this object.
        GameObject machine = new GameObject("BarCodeMachine");
        machine.AddComponent<BoxCollider2D>();
        Widget("BarCodeScreen").transform.parent = machine.transform;
        new GameObject("BackgroundMusic").AddComponent<AudioSource>();
        // A bare object with no widget parts; SameObject maps CustomerList to this name, so Get
        // finds it instead of making a widget.
        new GameObject("CustomersList");
        // Fill runs only after the hand-made objects exist, so a field naming one of them is bound
        // to it rather than to a new widget.
        foreach (MonoBehaviour script in new MonoBehaviour[] { Level, Store, machine.AddComponent<ScanningCollDetection>() })
        {
            Fill(script);
        }
    }

    /// <summary>
    /// Matches inactive objects too, unlike GameObject.Find, and gives the first of several that
    /// share a name, or null if none has it.
    /// </summary>
    public static GameObject Named(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// Every made object carries Text, Image, Button and AudioSource, so whichever of them a script
    /// asks for is present; the RectTransform comes from the GameObject constructor.
    /// </summary>
    static GameObject Widget(string name)
    {
        GameObject widget = new GameObject(name);
        widget.AddComponent<Text>();
        widget.AddComponent<Image>();
        widget.AddComponent<Button>();
        widget.AddComponent<AudioSource>();
        return widget;
    }

    /// <summary>
    /// Objects are made the first time a name is asked for, so two fields, or two scripts, that use
    /// one name share one object.
    /// </summary>
    static GameObject Get(string name)
    {
        name = SameObject.GetValueOrDefault(name, name);
        GameObject obj = Named(name);
        if (obj == null)
        {
            obj = Widget(name);
            obj.SetActive(!Hidden.Contains(name));
            // The Start button waits for enough bags: Start and BagButtons make it interactable.
            obj.GetComponent<Button>().interactable = name != "StartBtn";
            if (Sliding.Contains(name))
            {
                obj.transform.localPosition = new Vector3(0f, -800f, 0f);
            }
            // For a name that is not in Menus the condition fails at once, and no children are
            // made.
            for (int i = 0; Menus.Contains(name) && i < 3; i++)
            {
                Widget(name + "/" + i).transform.parent = obj.transform;
            }
        }
        return obj;
    }

    /// <summary>
    /// Only public instance fields declared on the script's own class are filled. A GameObject[]
    /// field X gets five objects, X1 to X5. A Sprite field gets a sprite named after the field, so
    /// the sprite names the tests check are field names. Fields of any other type are left alone.
    /// </summary>
    static void Fill(MonoBehaviour script)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(script, Get(field.Name));
            }
            else if (field.FieldType == typeof(GameObject[]))
            {
                field.SetValue(script, Enumerable.Range(1, 5).Select(i => Get(field.Name + i)).ToArray());
            }
            else if (field.FieldType == typeof(Sprite))
            {
                field.SetValue(script, new Sprite { name = field.Name });
            }
        }
    }

    /// <summary>
    /// Yields only the values of the components the object has, keyed so that Snapshot and Start
    /// can name each one.
    /// </summary>
    static IEnumerable<(string key, string value)> Properties(GameObject obj)
    {
        Text text = obj.GetComponent<Text>();
        Image image = obj.GetComponent<Image>();
        Button button = obj.GetComponent<Button>();
        if (text != null)
        {
            yield return ("text", "\"" + text.text + "\"");
        }
        if (image != null)
        {
            yield return ("sprite", image.sprite?.name ?? "none");
            yield return ("color", image.color.ToString());
            yield return ("fill", image.fillAmount.ToString());
        }
        if (button != null)
        {
            yield return ("interactable", button.interactable.ToString());
        }
        yield return ("position", obj.transform.localPosition.ToString());
        yield return ("scale", obj.transform.localScale.ToString());
    }

    /// <summary>Everything the player and the save file can tell apart, one line a thing.</summary>
    static Dictionary<string, string> Snapshot()
    {
        var state = new Dictionary<string, string>();
        foreach (GameObject obj in Engine.Objects)
        {
            state[obj.name] = obj.activeInHierarchy ? "shown" : "hidden";
            foreach ((string key, string value) in Properties(obj))
            {
                state[obj.name + " " + key] = value;
            }
        }
        state["time scale"] = Time.timeScale.ToString();
        foreach (FieldInfo field in typeof(StaticVariables).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.FieldType.IsArray))
        {
            state["StaticVariables." + field.Name] = field.GetValue(null).ToString();
        }
        // Reads the save file again, so a SetInt during the command shows up as a change.
        foreach (KeyValuePair<string, int> pref in PlayerPrefs.Read())
        {
            state["PlayerPrefs " + pref.Key] = pref.Value.ToString();
        }
        return state;
    }

    /// <summary>
    /// Draining the log means each call reports only what was logged since the last call.
    /// </summary>
    static List<string> TakeLog()
    {
        List<string> lines = Engine.Log.Select(l => "log: " + l).ToList();
        Engine.Log.Clear();
        return lines;
    }

    /// <summary>Starts every script, runs 3.5 s of frames and tells what the screen shows.</summary>
    public List<string> Start()
    {
        // 3.5 s at 1/64 s a frame is 224 frames.
        Engine.Run(3.5f);
        List<string> lines = TakeLog();
        foreach (GameObject obj in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            // Any property whose value equals one of the Defaults is dropped, whatever its key.
            string[] set = Properties(obj).Where(p => !Defaults.Contains(p.value)).Select(p => p.key + " " + p.value).ToArray();
            lines.Add("shows " + obj.name + (set.Length > 0 ? ": " + string.Join(", ", set) : ""));
        }
        return lines;
    }

    /// <summary>
    /// Values are compared as strings, not per key. A position of (1, 1, 1) is therefore hidden
    /// just as the default scale is, and a fill of 1 is hidden like the default fill; text stays
    /// visible because it is quoted.
    /// </summary>
    static readonly string[] Defaults = { "\"\"", "none", new Image().color.ToString(), "1", "True", "(0, 0, 0)", "(1, 1, 1)" };

    /// <summary>
    /// "HANDLER [OBJECT]" taps the button that calls that public method of LevelTargetScript or
    /// StoreScript; "scan PREFAB ITEM" is the belt bringing item ITEM to the barcode machine. Then
    /// 3.5 s of frames run, and the lines tell what changed.
    /// </summary>
    public List<string> Command(string line)
    {
        // For "scan 2 3", the item object is PurchaseItem2(Clone) and RandomItem is set to 3.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> before;
        if (words[0] == "scan")
        {
            StaticVariables.RandomItem = int.Parse(words[2]);
            GameObject machine = Named("BarCodeMachine");
            // Re-enabled before every scan; a scan can leave the collider disabled, as one test
            // expects.
            machine.GetComponent<BoxCollider2D>().enabled = true;
            GameObject item = new GameObject("PurchaseItem" + words[1] + "(Clone)");
            item.AddComponent<BoxCollider2D>();
            // Taken after the item object exists, so the new item is not reported as a change.
            before = Snapshot();
            machine.SendMessage("OnTriggerEnter2D", item.GetComponent<Collider2D>());
        }
        else
        {
            const BindingFlags handlers = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            // Level is tried first, so a name that both scripts declare runs Level's method.
            MonoBehaviour script = Level.GetType().GetMethod(words[0], handlers) != null ? Level : Store;
            MethodInfo handler = script.GetType().GetMethod(words[0], handlers);
            // Refuses names that IinAppPurchaseEvents declares, such as PurchaseSuccessful, which
            // the billing stub calls only when a purchase is paid.
            if (handler == null || typeof(IinAppPurchaseEvents).GetMethod(words[0]) != null)
            {
                return new List<string> { "unknown handler " + words[0] };
            }
            // Every parameter gets the same tapped object: the second word if there is one,
            // otherwise an object named "Button".
            object[] args = handler.GetParameters().Select(p => Tapped(words.Length > 1 ? words[1] : "Button", p.ParameterType)).ToArray();
            before = Snapshot();
            handler.Invoke(script, args);
        }
        Engine.Run(3.5f);
        List<string> lines = TakeLog();
        // Reports keys that are new or have a different value; keys that disappeared are not
        // reported.
        foreach (KeyValuePair<string, string> change in Snapshot().Where(s => before.GetValueOrDefault(s.Key) != s.Value))
        {
            lines.Add(change.Key + " " + change.Value);
        }
        return lines;
    }

    /// <summary>The tapped button (made where the scripts don't name it), as the handler takes it.</summary>
    static object Tapped(string name, Type type)
    {
        // A missing object is made as a plain Widget, not through Get, so it is shown,
        // interactable and unaliased.
        GameObject obj = Named(name) ?? Widget(name);
        // Handlers that take a RectTransform get the object's transform, which the stub always
        // makes a RectTransform.
        return type == typeof(RectTransform) ? obj.transform : obj;
    }
}
