// Stands in for UnityEngine: the objects, components, assets, events and frame loop that the mod touches; no engine is rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using MelonLoader;
using UnhollowerBaseLib;
using UnhollowerRuntimeLib;

namespace UnityEngine
{
    public enum HideFlags { None, DontUnloadUnusedAsset = 32 }

    public class Object : Il2CppObjectBase
    {
        public virtual string name { get; set; }
        public HideFlags hideFlags;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            copy.transform.localPosition = original.transform.localPosition;
            foreach (Component component in original.components)
                copy.Bind(component.Copy());
            foreach (Transform child in original.transform.children)
                Instantiate(child.gameObject).transform.parent = copy.transform;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj is Component component)
                component.gameObject.components.Remove(component);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            transform = new Transform { gameObject = this };
            this.name = name;
        }

        public void SetActive(bool value)
        {
            bool enabling = value && !activeSelf;
            activeSelf = value;
            if (enabling)
                foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                    behaviour.Message("OnEnable");
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        public T[] GetComponentsInChildren<T>() where T : Component =>
            components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();

        public T AddComponent<T>() where T : Component
        {
            bool injected = typeof(T).GetConstructor(new[] { typeof(IntPtr) }) != null;
            if (injected && !ClassInjector.registered.Contains(typeof(T)))
                throw new InvalidOperationException(typeof(T) + " is not registered in Il2Cpp");
            return (T)Bind((Component)(injected ? Activator.CreateInstance(typeof(T), IntPtr.Zero) : Activator.CreateInstance(typeof(T))));
        }

        internal Component Bind(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                MonoBehaviour.starting.Add(behaviour);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;

        public Vector3 position => parentTransform == null ? localPosition : parentTransform.position + localPosition;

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

        public Transform Find(string path) => path.Split('/').Aggregate(this, (found, name) => found?.children.FirstOrDefault(child => child.name == name));
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();

        public MonoBehaviour() {}

        public MonoBehaviour(IntPtr pointer) {}

        internal void Message(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public static class Time
    {
        public static float deltaTime;

        public static void Frame(float seconds)
        {
            deltaTime = seconds;
            MonoBehaviour[] starting = MonoBehaviour.starting.ToArray();
            MonoBehaviour.starting.Clear();
            foreach (MonoBehaviour behaviour in starting)
                behaviour.Message("Start");
            MelonCoroutines.Step();
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float wait;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float value => (float)random.NextDouble();
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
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

        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator *(Vector3 vector, float factor) => new Vector3(vector.x * factor, vector.y * factor, vector.z * factor);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Quaternion
    {
        public float w;

        public static Quaternion identity => new Quaternion { w = 1 };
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

        public static Color blue => new Color(0, 0, 1, 1);

        public override string ToString() => FormattableString.Invariant($"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})");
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

    public class Material : Object
    {
        public Color color;
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => colors[name] = value;

        public Color GetColor(string name) => colors[name];

        internal Material Copy()
        {
            Material copy = (Material)MemberwiseClone();
            copy.colors = new Dictionary<string, Color>(colors);
            return copy;
        }
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = new Material[0];

        internal override Component Copy()
        {
            MeshRenderer copy = (MeshRenderer)base.Copy();
            copy.materials = materials.Select(material => material.Copy()).ToArray();
            return copy;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        public Vector3 velocity;
    }

    public class Collider : Component {}

    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public struct SoftJointLimit
    {
        public float m_Limit;
    }

    public class ConfigurableJoint : Component
    {
        public SoftJointLimit linearLimit;
        public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public Object LoadAsset(string name) => assets.TryGetValue(name, out Object asset) ? asset : null;

        // One asset or child object a line: "prefab <path> <component>...", "child <path below the prefab> <component>...", "clip <path> <seconds>".
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            AssetBundle bundle = new AssetBundle();
            GameObject prefab = null;
            foreach (string[] words in Encoding.UTF8.GetString(binary).Split('\n').Select(line => line.Trim().Split(' ')))
            {
                if (words[0] == "clip")
                    bundle.assets[words[1]] = new AudioClip { name = Path.GetFileNameWithoutExtension(words[1]), length = float.Parse(words[2], CultureInfo.InvariantCulture) };
                else if (words[0] == "prefab")
                    bundle.assets[words[1]] = prefab = AddComponents(new GameObject(Path.GetFileNameWithoutExtension(words[1])), words);
                else if (words[0] == "child")
                {
                    int slash = words[1].LastIndexOf('/');
                    GameObject child = AddComponents(new GameObject(words[1].Substring(slash + 1)), words);
                    child.transform.parent = slash < 0 ? prefab.transform : prefab.transform.Find(words[1].Substring(0, slash));
                }
            }
            return bundle;
        }

        private static GameObject AddComponents(GameObject target, string[] words)
        {
            foreach (string word in words.Skip(2))
            {
                if (word == "Material")
                    target.GetComponent<MeshRenderer>().materials = target.GetComponent<MeshRenderer>().materials.Append(new Material()).ToArray();
                else
                    target.Bind((Component)Activator.CreateInstance(typeof(AssetBundle).Assembly.GetTypes().First(type => type.Name == word)));
            }
            return target;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object {}
}

namespace UnityEngine.Events
{
    public class UnityAction
    {
        private readonly Action action;

        private UnityAction(Action action)
        {
            this.action = action;
        }

        public static implicit operator UnityAction(Action action) => new UnityAction(action);

        internal void Invoke() => action();
    }

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call.Invoke();
        }
    }
}
