// Stand-in for the Unity engine (not Unity itself): just the members the scripts in src/ call, plus
// Engine, the frame loop that the host runs. It renders nothing; sounds, scene loads and URLs are
// written to Engine.Log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's player loop. Each frame: Start of every new script, then Update of every enabled
    /// component on an active object, then the coroutines.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 64f;
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<string> Log = new List<string>();
        internal static readonly List<IEnumerator> Routines = new List<IEnumerator>();
        static readonly Dictionary<IEnumerator, float> waited = new Dictionary<IEnumerator, float>();

        /// <summary>Unloads the scene: objects, coroutines, log and time scale.</summary>
        public static void Reset()
        {
            Objects.Clear();
            Log.Clear();
            Routines.Clear();
            waited.Clear();
            Time.timeScale = 1f;
        }

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < seconds / FrameTime; frame++)
            {
                Frame();
            }
        }

        static void Frame()
        {
            // Unlike Unity, whose deltaTime follows the real frame time, this stub steps a fixed
            // 1/64 s times Time.timeScale, so at time scale 0 no time passes for Update or
            // WaitForSeconds.
            Time.deltaTime = FrameTime * Time.timeScale;
            List<MonoBehaviour> live = Objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start", null);
            }
            foreach (MonoBehaviour behaviour in live.Where(b => !b.destroyed))
            {
                behaviour.Call("Update", null);
            }
            foreach (IEnumerator routine in Routines.ToList())
            {
                if (routine.Current is WaitForSeconds wait)
                {
                    waited[routine] = waited.GetValueOrDefault(routine) + Time.deltaTime;
                    if (waited[routine] < wait.seconds)
                    {
                        continue;
                    }
                    waited.Remove(routine);
                }
                if (!routine.MoveNext())
                {
                    Routines.Remove(routine);
                }
            }
        }
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static void Destroy(Object obj)
        {
            // Unlike Unity, which also destroys GameObjects and does so at the end of the frame,
            // this stub removes components only, at once, and does nothing for any other object.
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components)
                .FirstOrDefault(c => type.IsInstanceOfType(c));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Calls a method by name, private ones too, passing the value only where the method takes
        /// one. Returns false when this script has no such method.
        /// </summary>
        internal bool Call(string methodName, object value, out object result)
        {
            MethodInfo method = Method(methodName);
            result = method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            return method != null;
        }

        MethodInfo Method(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        internal object Call(string methodName, object value)
        {
            Call(methodName, value, out object result);
            return result;
        }

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName, null));

        /// <summary>As in Unity, a coroutine that takes no parameter is not started when given a value.</summary>
        public void StartCoroutine(string methodName, object value)
        {
            if (Method(methodName)?.GetParameters().Length == 0)
            {
                Engine.Log.Add("error: " + methodName + " takes no parameter, so it was not started");
                return;
            }
            StartCoroutine((IEnumerator)Call(methodName, value));
        }

        /// <summary>Runs the coroutine up to its first yield now; the frame loop resumes it.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.Routines.Add(routine);
            }
        }

        public static void print(object message) => Engine.Log.Add(message.ToString());
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform; this stub gives every object a
            // RectTransform.
            transform = AddComponent<RectTransform>();
            Engine.Objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= behaviour.Call(methodName, value, out _);
            }
            if (!received)
            {
                Engine.Log.Add("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>Finds an active object by name, as the engine does.</summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            // Unity clamps t to 0..1; this stub clamps only at 1 and above, so a negative t goes
            // past a.
            return t >= 1f ? b : new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green => new Color(0f, 1f, 0f, 1f);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    /// <summary>A named art asset; the stand-in has no pixels.</summary>
    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Unity plays or pauses the clip; this stub only logs the object's name.
        /// </summary>
        public void Play() => Engine.Log.Add("play " + name);

        public void Pause() => Engine.Log.Add("pause " + name);
    }

    /// <summary>Kept in PlayerPrefs.txt in the working folder, one key=value a line.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps PlayerPrefs in platform storage and writes it on Save or quit; this stub
        /// rewrites a text file in the working folder on each SetInt.
        /// </summary>
        const string FileName = "PlayerPrefs.txt";

        /// <summary>Every saved key and value; the host reads it too, to report the save.</summary>
        public static Dictionary<string, int> Read()
        {
            var values = new Dictionary<string, int>();
            if (File.Exists(FileName))
            {
                foreach (string[] pair in File.ReadAllLines(FileName).Select(l => l.Split('=')).Where(p => p.Length == 2))
                {
                    values[pair[0].Trim()] = int.Parse(pair[1]);
                }
            }
            return values;
        }

        public static int GetInt(string key)
        {
            Read().TryGetValue(key, out int value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> values = Read();
            values[key] = value;
            File.WriteAllLines(FileName, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        internal static float deltaTime;
    }

    /// <summary>Waits on scaled time, so it stalls while Time.timeScale is 0.</summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        /// <summary>
        /// Always 0 in this stub, while Unity gives the index of the loaded scene.
        /// </summary>
        public static int loadedLevel => 0;

        /// <summary>
        /// Unity loads the scene; this stub only logs it, so the current objects stay.
        /// LoadLevelAsync likewise reports done at once instead of loading in the background.
        /// </summary>
        public static void LoadLevel(int index) => Engine.Log.Add("LoadLevel " + index);

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            Engine.Log.Add("LoadLevelAsync " + levelName);
            return new AsyncOperation { isDone = true };
        }

        public static void OpenURL(string url) => Engine.Log.Add("OpenURL " + url);
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}
