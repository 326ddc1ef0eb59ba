// Stand-in for the Unity engine's object model: Object (a destroyed object equals null), GameObject,
// Component, Behaviour, MonoBehaviour, Transform, RectTransform and ScriptableObject. The lifecycle and
// the frame loop that drive them live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool IsNull(Object a_object)
        {
            return ReferenceEquals(a_object, null) || a_object.m_destroyed;
        }

        public static bool operator ==(Object a_left, Object a_right)
        {
            bool t_leftNull = IsNull(a_left);
            bool t_rightNull = IsNull(a_right);
            if (t_leftNull || t_rightNull)
            {
                return t_leftNull && t_rightNull;
            }
            return ReferenceEquals(a_left, a_right);
        }

        public static bool operator !=(Object a_left, Object a_right) { return !(a_left == a_right); }

        public static implicit operator bool(Object a_object) { return !IsNull(a_object); }

        public override bool Equals(object a_other) { return a_other is Object t_other ? this == t_other : a_other == null && IsNull(this); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        public static void Destroy(Object a_object) { Engine.Destroy(a_object); }

        public static void DontDestroyOnLoad(Object a_object) { Engine.DontDestroyOnLoad(a_object); }

        public static T Instantiate<T>(T a_original) where T : Object { return (T)Engine.Clone(a_original, null); }

        public static T Instantiate<T>(T a_original, Transform a_parent) where T : Object { return (T)Engine.Clone(a_original, a_parent); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T t_found in Engine.FindAll<T>())
            {
                return t_found;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isPrefab;
        internal bool m_dontDestroy;
        internal int m_sceneIndex = -1;
        Transform m_transform;

        /// <summary>
        /// Any string can be assigned here. In Unity, setting a tag that is not defined in the
        /// project throws a UnityException.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string a_name, params Type[] a_components)
        {
            name = a_name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
            foreach (Type t_type in a_components)
            {
                AddComponent(t_type);
            }
        }

        public Transform transform { get { return m_transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }

        public SceneManagement.Scene scene { get { return Engine.SceneOf(this); } }

        public bool CompareTag(string a_tag) { return tag == a_tag; }

        public void SetActive(bool a_value)
        {
            if (m_activeSelf == a_value)
            {
                return;
            }
            bool t_wasActive = activeInHierarchy;
            m_activeSelf = a_value;
            Engine.ActiveChanged(this, t_wasActive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type a_type)
        {
            if (a_type == typeof(RectTransform) || a_type == typeof(Transform))
            {
                if (a_type == typeof(RectTransform) && !(m_transform is RectTransform))
                {
                    var t_rect = new RectTransform();
                    t_rect.CopyFrom(m_transform);
                    t_rect.m_gameObject = this;
                    m_components[m_components.IndexOf(m_transform)] = t_rect;
                    m_transform = t_rect;
                }
                return m_transform;
            }
            var t_component = (Component)Activator.CreateInstance(a_type, true);
            t_component.m_gameObject = this;
            m_components.Add(t_component);
            Engine.ComponentAdded(t_component);
            return t_component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type a_type)
        {
            foreach (Component t_component in m_components)
            {
                if (!t_component.m_destroyed && a_type.IsInstanceOfType(t_component))
                {
                    return t_component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var t_result = new List<T>();
            foreach (Component t_component in m_components)
            {
                if (!t_component.m_destroyed && t_component is T t_typed)
                {
                    t_result.Add(t_typed);
                }
            }
            return t_result.ToArray();
        }

        public T GetComponentInChildren<T>(bool a_includeInactive = false)
        {
            if (!a_includeInactive && !activeInHierarchy)
            {
                return default(T);
            }
            T t_own = GetComponent<T>();
            if (t_own != null)
            {
                return t_own;
            }
            foreach (Transform t_child in m_transform.m_children)
            {
                T t_found = t_child.gameObject.GetComponentInChildren<T>(a_includeInactive);
                if (t_found != null)
                {
                    return t_found;
                }
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched too. By default, Unity returns
            // components only from active GameObjects.
            for (Transform t_at = m_transform; t_at != null; t_at = t_at.m_parent)
            {
                T t_found = t_at.gameObject.GetComponent<T>();
                if (t_found != null)
                {
                    return t_found;
                }
            }
            return default(T);
        }

        public void SendMessage(string a_methodName, object a_value = null)
        {
            foreach (Component t_component in m_components.ToArray())
            {
                if (t_component is Behaviour t_behaviour && !t_behaviour.m_destroyed)
                {
                    Engine.Call(t_behaviour, a_methodName, a_value);
                }
            }
        }

        public static GameObject Find(string a_name)
        {
            foreach (GameObject t_object in Engine.Objects)
            {
                // Only the whole name is compared here, so a name containing '/' never matches.
                // Unity's GameObject.Find treats such a name as a hierarchy path.
                if (t_object.name == a_name && t_object.activeInHierarchy)
                {
                    return t_object;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }

        public Transform transform { get { return m_gameObject.transform; } }

        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public bool CompareTag(string a_tag) { return m_gameObject.tag == a_tag; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public Component GetComponent(Type a_type) { return m_gameObject.GetComponent(a_type); }

        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>(bool a_includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(a_includeInactive); }

        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string a_methodName, object a_value = null) { m_gameObject.SendMessage(a_methodName, a_value); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal bool m_enableCalled;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator a_routine) { return Engine.StartCoroutine(this, a_routine); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type a_type)
        {
            var t_instance = (ScriptableObject)Activator.CreateInstance(a_type, true);
            // The new instance is named after its type here, whereas in Unity a freshly created
            // ScriptableObject has an empty name.
            t_instance.name = a_type.Name;
            return t_instance;
        }
    }

    /// <summary>
    /// Positions compose by translation only: a child's world position is its parent's plus its
    /// local position. Rotation and scale are kept per transform but not inherited.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;
        Vector3 m_localEulerAngles;
        Vector3 m_localScale = Vector3.one;

        internal void CopyFrom(Transform a_other)
        {
            m_localPosition = a_other.m_localPosition;
            m_localEulerAngles = a_other.m_localEulerAngles;
            m_localScale = a_other.m_localScale;
            m_parent = a_other.m_parent;
            if (m_parent != null)
            {
                m_parent.m_children[m_parent.m_children.IndexOf(a_other)] = this;
            }
            m_children.AddRange(a_other.m_children);
            foreach (Transform t_child in m_children)
            {
                t_child.m_parent = this;
            }
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        public Vector3 localEulerAngles { get { return m_localEulerAngles; } set { m_localEulerAngles = value; } }

        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }

        public Transform Find(string a_name)
        {
            foreach (Transform t_child in m_children)
            {
                // Only direct children are compared by name, so a path like "a/b" finds nothing.
                // Unity's Transform.Find follows such paths down the hierarchy.
                if (t_child.name == a_name)
                {
                    return t_child;
                }
            }
            return null;
        }

        public void SetParent(Transform a_parent, bool a_worldPositionStays = true)
        {
            Vector3 t_world = position;
            bool t_wasActive = m_gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = a_parent;
            if (a_parent != null)
            {
                a_parent.m_children.Add(this);
            }
            if (a_worldPositionStays)
            {
                position = t_world;
            }
            Engine.ActiveChanged(m_gameObject, t_wasActive);
        }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are independent plain fields here. In Unity, offsetMin, offsetMax and
        /// anchoredPosition are linked to the size and anchors, so setting one moves the others.
        /// </summary>
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 anchoredPosition;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string a_header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string a_tooltip) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string a_message) : base(a_message) { }
    }
}
