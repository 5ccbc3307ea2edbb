// Stand-in for Unity's engine: Transform (hierarchy and local/world position, rotation, scale).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        protected Transform()
        {
        }

        // ---- Hierarchy ----

        // Setting keeps the world position and rotation (and approximately the world scale).
        public Transform parent
        {
            get => m_parent;
            set
            {
                if (m_parent == value)
                {
                    return;
                }
                bool wasActive = gameObject.activeInHierarchy;
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                if (m_parent != null)
                {
                    m_parent.m_children.Remove(this);
                }
                m_parent = value;
                if (value != null)
                {
                    value.m_children.Add(this);
                }
                position = pos;
                rotation = rot;
                Vector3 ps = value != null ? value.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                EngineHost.ActiveChanged(gameObject, wasActive);
            }
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
        public int childCount => m_children.Count;
        /// <summary>
        /// An out-of-range index throws ArgumentOutOfRangeException here, while Unity throws
        /// UnityException.
        /// </summary>
        public Transform GetChild(int index) => m_children[index];

        // A direct child by name, or a "a/b" path; inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform child in t.m_children)
                {
                    if (child.name == part)
                    {
                        found = child;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        // ---- Local ----

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }

        /// <summary>
        /// Internal here, while Unity's Transform.localRotation is public.
        /// </summary>
        internal Quaternion localRotation { get => m_localRotation; set => m_localRotation = value.Normalized(); }

        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        // ---- World ----

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        /// <summary>
        /// Internal here, as is TransformPoint. Unity's Transform exposes both publicly.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            v = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        public Vector3 position { get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set
            {
                Quaternion q = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
                m_localRotation = q.Normalized();
            }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        // World scale, ignoring rotation (exact when parents are uniformly scaled).
        internal Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }


        // Rotates in local space by Euler angles (degrees).
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }
}
