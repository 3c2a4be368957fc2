// Stand-in for the game engine's UnityEngine.GameObject (see README.md): a named object in the
// transform hierarchy that holds components, found by type, base class or interface.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private bool activeSelfValue = true;
        private int layerValue;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            Scene.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is stored as the layer here, whereas Unity only allows layers 0 to 31.
        /// </summary>
        public int layer { get { return layerValue; } set { layerValue = value; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform parent = transform.parent;
                return parent == null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool wasActive = activeInHierarchy;
            if (!value && wasActive) Scene.Deactivate(this);
            activeSelfValue = value;
            if (value && activeInHierarchy) Scene.Activate(this);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);

            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) Scene.Awaken(component);
            return component;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (t.gameObject.destroyed || (!includeInactive && !t.gameObject.activeInHierarchy)) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t) Collect(child, includeInactive, found);
        }

        /// <summary>Calls the method on every script of the object, with the value or with none.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
                if (!script.destroyed && Scene.Invoke(script, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in Scene.Live())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool matches = true;
                for (int i = path.Length - 2; i >= 0 && matches; i--)
                {
                    t = t.parent;
                    matches = t != null && (path[i].Length > 0 ? t.name == path[i] : t.parent == null);
                }
                if (matches) return go;
            }
            return null;
        }

        /// <summary>A unit primitive with a renderer and its collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var filter = go.AddComponent<MeshFilter>();
            // Every type but Sphere gets the cube mesh and a BoxCollider in this stub, whereas
            // Unity gives Capsule, Cylinder, Plane and Quad their own meshes and other kinds of
            // collider.
            filter.mesh = type == PrimitiveType.Sphere ? Mesh.Sphere() : Mesh.Cube();
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }
    }
}
