// Stand-in for Unity's engine: Object (null semantics, Instantiate, Destroy, DontDestroyOnLoad) and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_name = "";
        internal bool m_destroyed;
        internal bool m_isAsset;
        internal bool m_dying; // Destroy is running on it
        internal readonly int m_id = ++s_nextId;
        private static int s_nextId;

        public virtual string name { get => m_name; set => m_name = value; }

        // A destroyed object reads as null, as in Unity.
        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_destroyed;
            }
            return ReferenceEquals(this, other);
        }

        /// <summary>
        /// Unity returns the instance ID here. This stub uses the runtime's reference hash instead,
        /// so the values differ.
        /// </summary>
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        private static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null)
            {
                srcGo = srcComp.gameObject;
            }
            if (srcGo == null)
            {
                // Plain assets (materials, clips, ...): a shallow copy.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_isAsset = EngineHost.InAssetMode;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation.Value;
            }
            if (!EngineHost.InAssetMode && !EngineHost.Building && root.activeInHierarchy)
            {
                EngineHost.Activate(root);
            }
            return srcComp != null ? map[srcComp] : root;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform st = src.transform;
            Transform t = go.transform;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.m_components.ToArray())
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = go.AttachNew(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.m_children.ToArray())
            {
                CloneTree(child.gameObject, t, map, pairs);
            }
            return go;
        }

        // Copies serialised state: public and [SerializeField] fields of scripts, state fields of
        // engine components; references inside the cloned hierarchy are pointed at the copies.
        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            bool engineType = src.GetType().Assembly == engine;
            for (Type t = src.GetType(); t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component))
                {
                    break;
                }
                if (!engineType && t.Assembly == engine)
                {
                    break;
                }
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            Behaviour sb = src as Behaviour;
            if (sb != null)
            {
                ((Behaviour)dst).m_enabled = sb.m_enabled;
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array arr = value as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(Remap(arr.GetValue(i), map), i);
                }
                return copy;
            }
            Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }
                return list;
            }
            // Other values are copied by reference, so a [Serializable] class field is shared
            // between original and clone. Unity's serialised copy gives the clone its own
            // instance.
            return value;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                EngineHost.DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                EngineHost.DestroyComponent(c);
                return;
            }
            // The object reads as null at once here. Unity's Destroy takes effect only after the
            // current Update loop.
            obj.m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (IsNull(go))
            {
                return;
            }
            // For a child object, this marks its root instead. Unity applies DontDestroyOnLoad
            // only to root objects and warns for children.
            Transform t = go.transform;
            while (t.m_parent != null)
            {
                t = t.m_parent;
            }
            t.gameObject.m_kept = true;
        }
    }

    // ---- Attributes the scripts carry ----

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
