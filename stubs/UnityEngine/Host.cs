// Stand-in for the Unity engine's player loop, scene loading, Time, Input and PlayerPrefs.
// Host is the stand-in's own entry for the program that plays the engine's part: it registers the
// scene builders, holds the input and runs one frame at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static int frame;

        /// <summary>The key held down (KeyCode.None for none), and the mouse button with its screen position.</summary>
        public static KeyCode key = KeyCode.None;
        public static bool mouseButton;
        public static Vector3 mousePosition;

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Makes a prefab: an asset, not in the scene, that gets no calls until it is instantiated.</summary>
        public static GameObject Prefab(string name, params Type[] types)
        {
            var go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
            go.asset = true;
            foreach (Type t in types)
                if (t != typeof(RectTransform)) go.AddComponent(t);
            return go;
        }

        /// <summary>PlayerPrefs are read from this file now and written to it by PlayerPrefs.Save.</summary>
        public static void UsePrefsFile(string path) { PlayerPrefs.Load(path); }

        /// <summary>Every live component of type T, active or not.</summary>
        public static List<T> FindAll<T>() where T : class
        {
            var found = new List<T>();
            foreach (GameObject root in roots.ToArray())
                if (root.live) Collect(root.transform, found);
            return found;
        }

        static void Collect<T>(Transform t, List<T> found) where T : class
        {
            foreach (Component c in t.gameObject.components)
                if (c is T x && !c.destroyed) found.Add(x);
            foreach (Transform child in t.children) Collect(child, found);
        }

        /// <summary>One frame of 1/30 s: a pending scene load, Start, Update, coroutines, LateUpdate, then destruction.</summary>
        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Kill(roots.Where(r => !r.kept).ToArray());
                scenes[scene]();
            }
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list)
                if (!b.started && b.bornFrame < frame && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Call("Start");
                }
            foreach (MonoBehaviour b in list)
                if (b.started && b.isActiveAndEnabled) b.Call("Update");
            foreach (MonoBehaviour b in list)
                foreach (Coroutine c in b.coroutines.ToArray())
                    if (frame >= c.resumeFrame && Time.time >= c.resumeAt - 1e-4f && b.coroutines.Contains(c)) c.Step(b);
            foreach (MonoBehaviour b in list)
                if (b.started && b.isActiveAndEnabled) b.Call("LateUpdate");
            foreach (var d in doomed.ToArray())
                if (d.Value <= Time.time + 1e-4f)
                {
                    doomed.Remove(d);
                    Kill(new[] { d.Key });
                }
        }

        /// <summary>Ends everything, kept objects too, and clears time, input and PlayerPrefs: a fresh start.</summary>
        public static void Reset()
        {
            Kill(roots.ToArray());
            doomed.Clear();
            pendingScene = null;
            frame = 0;
            Time.time = 0;
            key = KeyCode.None;
            mouseButton = false;
            PlayerPrefs.Load(null);
        }

        internal static void Destroy(Object obj, float at) { doomed.Add(new KeyValuePair<Object, float>(obj, at)); }

        /// <summary>All are marked destroyed first, then OnDisable and OnDestroy run, then they leave.</summary>
        static void Kill(Object[] objects)
        {
            var gone = new List<Object>();
            foreach (Object o in objects)
            {
                if (o.destroyed) continue;
                if (o is GameObject go) Gather(go.transform, gone);
                else gone.Add(o);
            }
            foreach (Object o in gone) o.destroyed = true;
            foreach (Object o in gone)
            {
                if (!(o is MonoBehaviour b)) continue;
                if (b.enabledNow) { b.enabledNow = false; b.Call("OnDisable"); }
                if (b.awoken) b.Call("OnDestroy");
                behaviours.Remove(b);
            }
            foreach (Object o in objects)
                if (o is GameObject go)
                {
                    go.transform.SetParent(null);
                    roots.Remove(go);
                }
        }

        static void Gather(Transform t, List<Object> gone)
        {
            gone.Add(t.gameObject);
            gone.AddRange(t.gameObject.components);
            foreach (Transform child in t.children) Gather(child, gone);
        }

        /// <summary>Brings each behaviour of the hierarchy in step: Awake and OnEnable when it goes live and active, OnDisable when not.</summary>
        internal static void Refresh(GameObject go)
        {
            bool on = go.live && go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                if (on && !b.awoken)
                {
                    b.awoken = true;
                    b.bornFrame = frame;
                    behaviours.Add(b);
                    b.Call("Awake");
                }
                bool enable = on && b.enabledFlag && b.awoken;
                if (enable && !b.enabledNow) { b.enabledNow = true; b.Call("OnEnable"); }
                else if (!enable && b.enabledNow) { b.enabledNow = false; b.Call("OnDisable"); }
                if (!on) b.coroutines.Clear();
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, LeftArrow, RightArrow }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get { return Host.mousePosition; } }
        public static bool GetKey(KeyCode key) { return key != KeyCode.None && Host.key == key; }
        public static bool GetMouseButton(int button) { return button == 0 && Host.mouseButton; }
    }

    /// <summary>Held in memory; where the host names a file, loaded from it and written to it by Save.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }

        /// <summary>One line a key: the key, i, f or s for its type, and the value, split by tabs.</summary>
        public static void Save()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                + (p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : p.Value.ToString())));
        }

        internal static void Load(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t', 3);
                if (parts.Length < 3) continue;
                if (parts[1] == "i") values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[1] == "f") values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                else values[parts[0]] = parts[2];
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
    }
}
