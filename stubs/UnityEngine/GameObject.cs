// Stand-in for the Unity engine (UnityEngine): GameObject, the holder of components in a scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;
        /// <summary>
        /// Any string can be stored as a tag here, while Unity throws when a tag is set that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Register(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // A prefab (asset) and everything under it is outside the scene: no messages, not found.
        internal bool IsAsset
        {
            get { return isAsset || (transform.parent != null && transform.parent.gameObject.IsAsset); }
        }

        public Rigidbody rigidbody
        {
            get { return GetComponent<Rigidbody>(); }
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                Engine.behaviours.Add(behaviour);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && Engine.CanAwake(this))
            {
                Engine.Awake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T && Alive(component))
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            List<KeyValuePair<GameObject, bool>> before = new List<KeyValuePair<GameObject, bool>>();
            CollectTree(this, before);
            activeSelfValue = value;
            foreach (KeyValuePair<GameObject, bool> entry in before)
            {
                bool now = entry.Key.activeInHierarchy;
                if (now && !entry.Value)
                {
                    Engine.OnActivated(entry.Key);
                }
                else if (!now && entry.Value)
                {
                    Engine.OnDeactivated(entry.Key);
                }
            }
        }

        static void CollectTree(GameObject go, List<KeyValuePair<GameObject, bool>> into)
        {
            into.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.gameObject, into);
            }
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, false, null);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, true, value);
        }

        // Calls the method of that name, whatever its access, on every behaviour of this object.
        void Send(string methodName, bool hasValue, object value)
        {
            if (!activeInHierarchy || IsAsset)
            {
                return;
            }
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (!Alive(behaviour))
                {
                    continue;
                }
                if (Engine.Call(behaviour, methodName, hasValue, value))
                {
                    received = true;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
            }
        }

        public static GameObject Find(string name)
        {
            // Names are compared whole, so a name with '/' finds nothing here, while Unity reads
            // it as a path down the hierarchy.
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
