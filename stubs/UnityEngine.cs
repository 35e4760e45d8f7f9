// Stand-in for the Unity engine's scripting API (namespace UnityEngine): only the members that the
// game's scripts and the example call, doing the plain work that the game relies on. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        // False for null and for destroyed objects, as in Unity.
        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        // Copies the object and its components' fields; Awake and OnEnable run if the copy is active.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Unlike Unity, the copy gets none of the original's children, its Transform keeps the
            // original's parent, and component fields that point at the original's objects are not
            // redirected to the copy.
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, activeSelf = original.activeSelf };
            copy.components.Clear();
            foreach (Component c in original.components) copy.Add(c.Copy());
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeInHierarchy) Host.Activate(copy);
            return copy;
        }

        // The object leaves at the end of the frame.
        public static void Destroy(GameObject obj) { Host.destroying.Add(obj); }

        public static T FindObjectOfType<T>() where T : Component
        {
            return Host.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy { get { return activeSelf && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }
        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform());
            Host.objects.Add(this);
        }

        internal void Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            activeSelf = value;
            if (value) Host.Activate(this);
            else Host.Deactivate(this);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        // A Transform takes the place of the object's own (a RectTransform for UI objects).
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            if (c is Transform) { c.gameObject = this; components[0] = c; }
            else Add(c);
            if (activeInHierarchy && !Host.loading) Host.Wake(c);
            return c;
        }

        public static GameObject Find(string name) { return Host.Objects.FirstOrDefault(o => o.name == name); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Objects.Where(o => o.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awake, started;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        // Calls the method, public or private, on every component of the object that has it.
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in gameObject.components.ToList()) received |= Host.Call(c, methodName);
            // A message with no receiver throws here, whereas Unity's SendMessage by default only
            // logs an error.
            if (!received) throw new ArgumentException("SendMessage " + methodName + " has no receiver");
        }

        internal Component Copy()
        {
            Component c = (Component)MemberwiseClone();
            c.awake = c.started = false;
            return c;
        }
    }

    // A child keeps its local position and rotation under its parent.
    public class Transform : Component
    {
        /// <summary>
        /// This is a plain field, so setting it keeps the local position and the world position
        /// moves; Unity's parent setter keeps the world position instead.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parent ? parent.position + parent.rotation * localPosition : localPosition; }
            set { localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value; }
        }

        public Quaternion rotation
        {
            get { return parent ? parent.rotation * localRotation : localRotation; }
            set { localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set
            {
                if (value == on) return;
                on = value;
                if (awake && gameObject.activeInHierarchy) Host.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class Camera : Behaviour
    {
        // The camera rendering now, while OnWillRenderObject runs.
        public static Camera current { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, whereas Unity adds the required component when the script is
        /// added.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static void InitState(int seed) { generator = new System.Random(seed); }
        // The integer max is exclusive, the float max inclusive.
        public static int Range(int min, int max) { return generator.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        public static void Quit() { Host.Quitted = true; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    // An axis-aligned box of the given size round its transform.
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public void Move(Vector3 motion)
        {
            // The motion is applied whole and passes through colliders, unlike Unity's
            // CharacterController, which stops at them.
            transform.position = transform.position + motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : new Vector3();
            RaycastHit hit;
            isGrounded = Physics.Raycast(transform.position, Vector3.down, out hit, size.y / 2 + 0.1f);
        }
    }

    public static class Physics
    {
        // Hits the nearest box that the ray enters within maxDistance; a box it starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider box in Host.Objects.SelectMany(o => o.components.OfType<Collider>()).ToList())
            {
                float enter = 0, exit = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float low = box.transform.position[i] - box.size[i] / 2, high = low + box.size[i];
                    inside &= origin[i] > low && origin[i] < high;
                    if (dir[i] == 0)
                    {
                        if (origin[i] < low || origin[i] > high) exit = -1;
                        continue;
                    }
                    float t1 = (low - origin[i]) / dir[i], t2 = (high - origin[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!inside && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }

    // Art is a placeholder: a clip has a name and a length in seconds of game time.
    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        AudioClip playing;
        float end;

        public bool isPlaying { get { return Time.time < end; } }

        // Outputs nothing: the host shows what plays. The clip already playing keeps going.
        public void Play()
        {
            // Unity's Play restarts a clip that is already playing; here it keeps going.
            if (isPlaying && playing == clip) return;
            playing = clip;
            end = Time.time + clip.length;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject o = new GameObject("One shot audio");
            o.transform.position = position;
            AudioSource source = o.AddComponent<OneShotAudio>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
        }
    }

    // Leaves once its clip has played, as the object of PlayClipAtPoint does.
    class OneShotAudio : AudioSource
    {
        void Update() { if (!isPlaying) Object.Destroy(gameObject); }
    }

    public enum PlayMode { StopAll }
    public enum WrapMode { Default, Once }

    public class AnimationState
    {
        public WrapMode wrapMode;
        public float length = 1;
        internal float end;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name gets a new state here, whereas Unity's indexer returns null for
                // a clip the Animation lacks.
                if (!states.ContainsKey(name)) states[name] = new AnimationState();
                return states[name];
            }
        }

        // Every clip is on the one layer, so Play's default mode stops the others as StopAll does.
        // The clip already playing keeps going.
        public void Play(string animation, PlayMode mode = PlayMode.StopAll)
        {
            AnimationState state = this[animation];
            foreach (AnimationState other in states.Values.Where(s => s != state)) other.end = 0;
            if (!IsPlaying(animation)) state.end = Time.time + state.length;
        }

        public bool IsPlaying(string name) { return states.ContainsKey(name) && Time.time < states[name].end; }
    }

    public static class Shader
    {
        static readonly HashSet<string> keywords = new HashSet<string>();
        public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 value; vectors.TryGetValue(name, out value); return value; }
    }
}
