// Stand-in for Unity's engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_kept;
        private readonly Transform m_transform;
        /// <summary>
        /// Any string is stored as the tag, and nothing checks it against defined tags, unlike
        /// Unity, whose tag setter throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, unlike Unity, which accepts only layers 0 to 31 and
        /// logs an error for others.
        /// </summary>
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            m_isAsset = EngineHost.InAssetMode;
            EngineHost.RegisterObject(this);
            m_transform = (Transform)AttachNew(typeof(Transform));
        }

        public Transform transform => m_transform;
        public bool activeSelf => m_activeSelf;

        internal bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf)
                {
                    return false;
                }
                Transform p = m_transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_activeSelf = value;
            EngineHost.ActiveChanged(this, was);
        }

        // Creates a component on this object without sending any message.
        internal Component AttachNew(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            c.m_isAsset = m_isAsset;
            m_components.Add(c);
            EngineHost.RegisterComponent(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            Component c = AttachNew(componentType);
            if (!m_isAsset && !EngineHost.Building && activeInHierarchy)
            {
                EngineHost.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(m_transform, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            GameObject go = t.gameObject;
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in t.m_children)
            {
                Collect(child, includeInactive, result);
            }
        }

        internal T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c != null)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_enableSent; // OnEnable sent and no OnDisable since

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;

        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }

        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }

        // Enabled state as the engine sees it (components without `enabled` are always on).
        internal virtual bool IsOn => true;

        // Engine hooks, overridden by MonoBehaviour (messages) and engine components.
        internal virtual void EngineAwake()
        {
        }

        internal virtual void EngineEnable()
        {
        }

        internal virtual void EngineDisable()
        {
        }

        internal virtual void EngineDestroy()
        {
        }

        internal virtual void EngineTick(float dt)
        {
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        internal override bool IsOn => m_enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;
        internal override void EngineAwake() => EngineHost.Send(this, "Awake");
        internal override void EngineEnable() => EngineHost.Send(this, "OnEnable");
        internal override void EngineDisable() => EngineHost.Send(this, "OnDisable");
        internal override void EngineDestroy() => EngineHost.Send(this, "OnDestroy");
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);
        public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);
    }
}
