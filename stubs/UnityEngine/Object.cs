// Stand-in for the Unity engine: objects, components and the script base class, in the plainest
// form that lets the game's scripts run. Not the engine; see README.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        internal virtual bool Alive => !destroyed;

        /// <summary>Gone at the end of the frame.</summary>
        public static void Destroy(Object obj) => EngineHost.destroyQueue.Add(obj);

        // As the engine's: a destroyed object counts as null.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.Alive;
        public static bool operator ==(Object a, Object b) => a ? b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public enum PrimitiveType { Cube }

    public sealed class GameObject : Object
    {
        internal readonly System.Collections.Generic.List<Component> components = new System.Collections.Generic.List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            EngineHost.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// In this stub only the flag changes, while Unity also calls OnEnable or OnDisable on the
        /// object's enabled scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (component is MonoBehaviour)
            {
                EngineHost.Call(component, "Awake");
            }
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            EngineHost.Track(component);
        }

        /// <summary>The first component of type T, base types matching; disabled ones too.</summary>
        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// This stub matches the exact name only, while Unity also reads a name containing '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => EngineHost.objects.Find(o => o.activeInHierarchy && o.name == name);

        /// <summary>
        /// This stub accepts any tag, while Unity throws for a tag not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.Find(o => o.activeInHierarchy && o.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.objects.FindAll(o => o.activeInHierarchy && o.tag == tag).ToArray();

        /// <summary>An object with a renderer and a 1x1x1 box collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject primitive = new GameObject(type.ToString());
            primitive.AddComponent<Renderer>();
            primitive.AddComponent<BoxCollider>();
            return primitive;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !destroyed && gameObject.Alive;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(string methodName) => StartCoroutine(EngineHost.Call(this, methodName) as IEnumerator);

        /// <summary>Runs at once up to the first yield; resumed after the frame's Updates.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            EngineHost.Coroutine coroutine = new EngineHost.Coroutine { owner = this, body = routine };
            if (routine != null && coroutine.Step())
            {
                EngineHost.coroutines.Add(coroutine);
            }
        }

        public void StopAllCoroutines() => EngineHost.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineHost.invokes.Add(new EngineHost.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });

        /// <summary>
        /// This stub writes to standard error, while Unity's print logs through Debug.Log.
        /// </summary>
        public static void print(object message) => System.Console.Error.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
