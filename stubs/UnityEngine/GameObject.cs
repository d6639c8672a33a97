// Stand-in for the Unity engine (UnityEngine): GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool registered;
        private bool active;
        private string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, true)
        {
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        // An unregistered object with its transform: the cloner builds hierarchies with this.
        internal GameObject(string name, bool rectTransform, bool active)
        {
            this.name = name;
            this.active = active;
            Attach(rectTransform ? new RectTransform() : new Transform());
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => !engineDestroyed && active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy);
        /// <summary>
        /// Any string is accepted as a tag here; Unity rejects a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get => objectTag; set => objectTag = value; }
        /// <summary>
        /// Any int is accepted; Unity allows only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject => this;

        public bool CompareTag(string tag) => objectTag == tag;

        public void SetActive(bool value)
        {
            if (active == value || engineDestroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                Engine.RefreshTree(this);
            }
        }

        internal Component Attach(Component component)
        {
            component.engineOwner = this;
            components.Add(component);
            if (registered)
            {
                Engine.AllComponents.Add(component);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // Adding a RectTransform to an object made with a plain Transform throws here,
                // whereas Unity replaces the Transform with it.
                return componentType.IsInstanceOfType(transform) ? transform : throw new NotSupportedException("Create the GameObject with typeof(RectTransform) instead.");
            }
            Component component = Attach((Component)Activator.CreateInstance(componentType, true));
            Cloner.SetSerializedDefaults(component);
            Engine.Refresh(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.Subtree(this))
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    found.AddRange(go.components.OfType<T>());
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            Messages.SendMessage(this, methodName, _ => value);
        }

        // An active object by name, or by an a/b/c path from a root.
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
                foreach (Transform root in Engine.Roots.ToArray())
                {
                    Transform found = root.FindPath(parts, 0, true);
                    if (found != null)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            return Engine.AllGameObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject engineOwner;
        internal bool engineAwoken;
        internal bool engineEnabled;
        internal bool engineStarted;

        public GameObject gameObject => engineOwner;
        public Transform transform => engineOwner.transform;
        public string tag { get => engineOwner.tag; set => engineOwner.tag = value; }

        public bool CompareTag(string tag) => engineOwner.CompareTag(tag);
        public T GetComponent<T>() => engineOwner.GetComponent<T>();
        public Component GetComponent(Type type) => engineOwner.GetComponent(type);
        public T[] GetComponents<T>() => engineOwner.GetComponents<T>();
        public T GetComponentInChildren<T>() => engineOwner.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => engineOwner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => engineOwner.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => engineOwner.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => engineOwner.SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) => engineOwner.SendMessage(methodName, value);

        // Whether the lifecycle counts this component as enabled (Behaviour.enabled; always for others).
        internal virtual bool LifecycleEnabled => true;

        // Engine-side reaction of built-in components to becoming enabled and active, or not.
        internal virtual void OnEngineEnabled(bool enabledNow) { }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Engine.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && engineOwner != null && engineOwner.activeInHierarchy;

        internal override bool LifecycleEnabled => m_Enabled;
    }
}
