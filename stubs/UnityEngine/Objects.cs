// Stand-in for the Unity engine (UnityEngine): objects, components and assets. Nothing is rendered;
// the frame loop that calls the scripts' messages is Host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here, since the cast throws on anything else, and
            // only its name, active flag, layer, scale and renderer material come across; Unity
            // clones any Object, with every component and child.
            GameObject source = (GameObject)original;
            return Instantiate(original, source.transform.position, source.transform.rotation);
        }

        /// <summary>Clones a GameObject with its Transform and renderer; the clone gets its own material.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = (GameObject)original;
            GameObject clone = new GameObject(source.name + "(Clone)");
            clone.active = source.active;
            clone.layer = source.layer;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.transform.localScale = source.transform.localScale;
            Renderer renderer = source.GetComponent<Renderer>();
            if (renderer != null)
                clone.AddComponent<MeshRenderer>().material = new Material(renderer.material);
            return clone;
        }

        /// <summary>Keeps the object, or a component's GameObject, through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool active = true;
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            if (inScene)
                Host.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Host.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return null;
        }

        public static GameObject Find(string name) { return Host.Find(name); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        /// <summary>Calls the method on every component of the GameObject; with no receiver, logs an error.</summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (Component c in gameObject.components.ToArray())
                received |= Host.Send(c, methodName);
            if (!received)
                Host.Log("Error: SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(string methodName) { Host.StartCoroutine(this, methodName); }
        public void StopCoroutine(string methodName) { Host.StopCoroutines(this, methodName); }
        public void StopAllCoroutines() { Host.StopCoroutines(this, null); }
        public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Stays 0 until set, unlike Unity, where a camera's aspect follows the screen's width over
        /// height by default.
        /// </summary>
        public float aspect;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Holds what the scripts set on it, so that it can be read back; no shader runs.</summary>
    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        internal Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
            textures = new Dictionary<string, Texture>(source.textures);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Vector2 mainTextureScale {
            get { return scales.TryGetValue("_MainTex", out Vector2 s) ? s : Vector2.one; }
            set { SetTextureScale("_MainTex", value); }
        }

        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
    }

    /// <summary>A shader is only its name: nothing compiles here.</summary>
    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new Shader with the name asked for, unlike Unity, which returns null when
        /// no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The size is dropped, unlike Unity, where the texture keeps it as its width and height.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
    }

    public class Font : Object { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HideInInspector : System.Attribute { }
}
