// Stand-in for UnityEngine.Object: names, Unity's "destroyed equals null", Instantiate as a deep copy
// of a hierarchy, Destroy, DontDestroyOnLoad and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId;
        private readonly int m_InstanceId = ++s_NextInstanceId;
        private string m_Name;

        internal bool IsDestroyed { get; set; }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID() { return m_InstanceId; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsDestroyed; }
        public override int GetHashCode() { return m_InstanceId; }
        /// <summary>
        /// Gives the bare name, unlike Unity, whose ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() { return m_Name; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDestroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        /// <summary>
        /// Destroys at once, unlike Unity, which removes the object only after the current frame's
        /// update loop.
        /// </summary>
        public static void Destroy(Object obj) { DestroyImmediate(obj); }
        /// <summary>
        /// The delay t is ignored and the object goes at once, whereas Unity waits t seconds before
        /// destroying it.
        /// </summary>
        public static void Destroy(Object obj, float t) { DestroyImmediate(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyGameObject();
            }
            else if (obj is Component component)
            {
                component.gameObject.RemoveComponent(component);
            }
            else
            {
                obj.IsDestroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                // A child marks its whole root hierarchy as kept, unlike Unity, which keeps only
                // root objects and for a child just warns and does nothing.
                go.transform.root.gameObject.DontDestroy = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go)
            {
                return CloneGameObject(go, null);
            }
            if (original is Component component)
            {
                GameObject clone = CloneGameObject(component.gameObject, null);
                return clone.GetComponents<Component>()[Array.IndexOf(component.gameObject.GetComponents<Component>(), component)];
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.m_Name = original.m_Name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            Object clone = Instantiate(original);
            GameObject go = clone is Component c ? c.gameObject : clone as GameObject;
            if (go != null)
            {
                go.transform.SetParent(parent, false);
            }
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.AllObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.GetComponents<Component>())
                {
                    if (c is T found)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(original, parent, map);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    CopyFields(source, (Component)pair.Value, map);
                }
            }
            clone.SetActiveInternal(original.activeSelf, true);
            return clone;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, original.transform is RectTransform, false);
            copy.SetActiveInternal(original.activeSelf, false);
            copy.layer = original.layer;
            copy.tag = original.tag;
            map[original] = copy;
            map[original.transform] = copy.transform;
            original.transform.CopyLocalTo(copy.transform);
            if (parent != null)
            {
                copy.transform.AttachTo(parent);
            }
            foreach (Component c in original.GetComponents<Component>())
            {
                if (c is Transform)
                {
                    continue;
                }
                map[c] = copy.AddComponentSilent(c.GetType());
            }
            for (int i = 0; i < original.transform.childCount; i++)
            {
                CopyTree(original.transform.GetChild(i).gameObject, copy.transform, map);
            }
            return copy;
        }

        // Unity copies the serialized fields: public ones and those marked [SerializeField]. The stand-in's own
        // types keep their state in private fields, so those are copied whole, but for the lifetime flags.
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                bool ownType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), true) || ownType;
                    if (!serialized)
                    {
                        continue;
                    }
                    field.SetValue(target, Remap(field.GetValue(source), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : value;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only runs the constructor and needs new(); Unity's CreateInstance has no such constraint
        /// and also calls Awake and OnEnable on the new object.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
