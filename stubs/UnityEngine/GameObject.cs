// Stand-in for UnityEngine.GameObject: name, layer, tag, active state, components, and the Awake /
// OnEnable / OnDisable / OnDestroy messages that Unity sends as objects are added, shown, hidden and destroyed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();

        private readonly List<Component> m_Components = new List<Component>();
        private Transform m_Transform;
        private bool m_ActiveSelf;

        internal bool DontDestroy { get; set; }

        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, true) { }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        internal GameObject(string name, bool isRectTransform, bool active)
        {
            this.name = name;
            m_ActiveSelf = active;
            m_Transform = isRectTransform ? new RectTransform() : new Transform();
            m_Transform.Attach(this);
            m_Components.Add(m_Transform);
            AllObjects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value) { SetActiveInternal(value, m_ActiveSelf != value); }

        internal void SetActiveInternal(bool value, bool changed)
        {
            m_ActiveSelf = value;
            if (changed)
            {
                RefreshActivation();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component component = AddComponentSilent(componentType);
            component.RefreshActivation(activeInHierarchy);
            return component;
        }

        internal Component AddComponentSilent(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            m_Components.Add(component);
            return component;
        }

        internal void RemoveComponent(Component component)
        {
            component.RefreshActivation(false);
            component.SendDestroy();
            m_Components.Remove(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return m_Components.Find(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T found)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            result.AddRange(GetComponents<T>());
            for (int i = 0; i < m_Transform.childCount; i++)
            {
                m_Transform.GetChild(i).gameObject.CollectInChildren(result, includeInactive);
            }
        }

        /// <summary>
        /// Unity's parameterless GetComponentInParent skips inactive objects, whereas this stub
        /// returns the first match on this object or any parent, active or not.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Unity also reads a slash-separated path as a walk down the hierarchy, whereas here the
        /// whole string must equal an active object's name, and the first such object in creation
        /// order wins.
        /// </summary>
        public static GameObject Find(string name)
        {
            return AllObjects.Find(go => go.name == name && go.activeInHierarchy);
        }

        // Sends Awake / OnEnable / OnDisable down the hierarchy as the objects' active state now asks.
        internal void RefreshActivation()
        {
            bool active = activeInHierarchy;
            foreach (Component c in m_Components.ToArray())
            {
                c.RefreshActivation(active);
            }
            for (int i = 0; i < m_Transform.childCount; i++)
            {
                m_Transform.GetChild(i).gameObject.RefreshActivation();
            }
        }

        internal void DestroyGameObject()
        {
            while (m_Transform.childCount > 0)
            {
                m_Transform.GetChild(m_Transform.childCount - 1).gameObject.DestroyGameObject();
            }
            foreach (Component c in m_Components.ToArray())
            {
                c.RefreshActivation(false);
                c.SendDestroy();
            }
            m_Transform.AttachTo(null);
            AllObjects.Remove(this);
            IsDestroyed = true;
        }
    }
}
