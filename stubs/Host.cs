// Host side of the Unity engine stand-in: what Unity's player does and the example drives (the
// scenes, the frames, the keys pressed). Not part of Unity's API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string loadRequested;
        internal static bool loading;
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static string Scene { get; private set; }
        public static bool Quitted { get; internal set; }
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o.activeInHierarchy); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // Down during the next frame only.
        public static void Press(KeyCode key) { pressed.Add(key); }

        // Destroys every object of the scene, builds the new one, then wakes its objects.
        public static void Load(string name)
        {
            destroying.AddRange(objects);
            DestroyPending();
            Scene = name;
            loading = true;
            try { scenes[name](); }
            finally { loading = false; }
            foreach (GameObject o in Objects.ToList()) Activate(o);
        }

        // Runs one frame of the given step; says whether a scene was loaded at its end.
        public static bool Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down = pressed;
            pressed = new HashSet<KeyCode>();
            List<Component> live = Live().ToList();
            foreach (Component c in live.Where(c => !c.started))
            {
                c.started = true;
                Call(c, "Start");
            }
            foreach (Component c in live.Where(IsLive)) Call(c, "Update");
            foreach (Camera camera in Live().OfType<Camera>().ToList())
            {
                Camera.current = camera;
                foreach (Component c in Live().ToList()) Call(c, "OnWillRenderObject");
            }
            Camera.current = null;
            DestroyPending();
            string name = loadRequested;
            loadRequested = null;
            if (name != null) Load(name);
            return name != null;
        }

        static IEnumerable<Component> Live() { return objects.SelectMany(o => o.components).Where(IsLive); }

        static bool IsLive(Component c) { return c.gameObject.activeInHierarchy && Enabled(c); }

        static bool Enabled(Component c) { return (c as Behaviour)?.enabled != false; }

        internal static void Activate(GameObject o) { foreach (Component c in o.components.ToList()) Wake(c); }

        internal static void Wake(Component c)
        {
            if (!c.awake)
            {
                c.awake = true;
                Call(c, "Awake");
            }
            if (Enabled(c)) Call(c, "OnEnable");
        }

        internal static void Deactivate(GameObject o)
        {
            foreach (Component c in o.components.Where(c => c.awake && Enabled(c)).ToList()) Call(c, "OnDisable");
        }

        // OnDisable runs on all that leave before any is gone, so each can still reach the others.
        static void DestroyPending()
        {
            while (destroying.Count > 0)
            {
                List<GameObject> leaving = objects.Where(Leaves).ToList();
                destroying.Clear();
                foreach (GameObject o in leaving.Where(o => o.activeInHierarchy)) Deactivate(o);
                foreach (GameObject o in leaving)
                {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                    objects.Remove(o);
                }
            }
        }

        // An object leaves with its parent.
        static bool Leaves(GameObject o)
        {
            return destroying.Contains(o) || (o.transform.parent != null && Leaves(o.transform.parent.gameObject));
        }

        // Lifecycle methods and messages are found by name, public or private, as Unity does.
        internal static bool Call(Component c, string method)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
                return true;
            }
            return false;
        }
    }
}
