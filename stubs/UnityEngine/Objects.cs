// Stand-in for Unity's engine (UnityEngine): objects, components and the parts the game's scripts
// use of them. Not Unity: no renderer and no physics engine, just enough to run the scripts.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        public static void Destroy(Object obj)
        {
            Engine.doomed.Add(Engine.OwnerOf(obj));
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.Remove(Engine.OwnerOf(obj));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.OwnerOf(target).kept = true;
        }

        /// <summary>Copies a GameObject with its children and its components' fields.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Clone(Engine.OwnerOf(original), null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        internal bool kept;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (inScene && component is MonoBehaviour)
                Engine.behaviours.Add((MonoBehaviour)component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            // Compares whole names only, whereas Unity reads a name containing / as a path and
            // skips inactive objects.
            return Engine.objects.FirstOrDefault(o => o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>This object's components of type T, then its children's, depth first.</summary>
        public T[] GetComponentsInChildren<T>() where T : class
        {
            return gameObject.components.OfType<T>()
                .Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
        }

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            if (copy is MonoBehaviour)
                ((MonoBehaviour)copy).started = false;
            return copy;
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        /// <summary>
        /// Rotation is a plain field, not combined with the parent's, unlike Unity's world
        /// rotation.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                var world = position;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            // The world position adds only the parent's position, ignoring its rotation and scale,
            // unlike Unity, where a child turns and scales with its parent.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform Find(string name)
        {
            // Looks only at direct children by whole name, whereas Unity also follows paths such
            // as a/b.
            return children.FirstOrDefault(c => c.name == name);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        }
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Moved by its velocity each frame unless kinematic: no gravity, no collisions, mass 1.</summary>
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        public void AddForce(Vector2 force)
        {
            velocity += force * Time.deltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
    }

    public class Renderer : Component
    {
        private Material _material;
        public bool enabled = true;

        public Material material
        {
            get { return _material ?? (_material = new Material()); }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class Material : Object
    {
        public Texture mainTexture;
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
    }

    /// <summary>The scene's main camera: orthographic, size 5, at (0, 0, -10).</summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// A fixed instance on no GameObject, where Unity finds the enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static readonly Camera main = new Camera();

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            const float size = 5f;
            return new Vector3((position.x / Screen.width * 2 - 1) * size * Screen.width / Screen.height,
                               (position.y / Screen.height * 2 - 1) * size, position.z - 10f);
        }
    }
}
