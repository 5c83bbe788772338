// Stand-in for the Unity engine (UnityEngine): Object.Instantiate's deep clone of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Clones a GameObject with its children and components. Component fields are copied the way
    /// Unity serializes them (values, strings, structs, Object references, arrays and lists of these,
    /// [Serializable] classes); references into the cloned tree are pointed at the clones. Other
    /// fields (dictionaries, delegates, plain classes, readonly, [NonSerialized]) keep the value the
    /// clone's constructor gave them.
    /// </summary>
    static class Cloner
    {
        /// <summary>
        /// Takes private fields too, so every instance field is copied; Unity's Instantiate copies
        /// only public fields and those marked [SerializeField].
        /// </summary>
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Clone(Object original)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clones = new List<GameObject>();
            GameObject root = CloneTree(src, map, clones);
            foreach (var kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, sc.GetType(), map);
            root.name = src.name + "(Clone)";

            // The clone is a root that keeps the original's world pose.
            Transform rt = root.m_Transform, st = src.m_Transform;
            rt.position = st.position; rt.rotation = st.rotation;
            rt.m_LocalScale = st.lossyScale;

            foreach (var g in clones)
                foreach (var c in g.m_Components)
                    if (c is MonoBehaviour mb) EngineHost.s_Behaviours.Add(mb);
            foreach (var g in clones) g.m_Building = false;
            EngineHost.RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static void Attach(Transform t, Transform parent) { t.m_Parent = parent; parent.m_Children.Add(t); }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<GameObject> clones)
        {
            Transform st = src.m_Transform;
            var g = new GameObject(src.name, true, st is RectTransform);
            clones.Add(g);
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            Transform t = g.m_Transform;
            map[st] = t;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && t is RectTransform tr)
            {
                tr.m_AnchorMin = sr.m_AnchorMin; tr.m_AnchorMax = sr.m_AnchorMax; tr.m_SizeDelta = sr.m_SizeDelta; tr.m_Pivot = sr.m_Pivot;
            }
            foreach (var sc in src.m_Components)
            {
                if (sc is Transform || sc.m_Destroyed) continue;
                var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.m_GameObject = g;
                if (sc is Behaviour sb) ((Behaviour)c).m_Enabled = sb.m_Enabled;
                g.m_Components.Add(c);
                map[sc] = c;
            }
            foreach (var ch in st.m_Children.ToArray())
            {
                var cg = CloneTree(ch.m_GameObject, map, clones);
                Attach(cg.m_Transform, t);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral || !Copyable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static bool Copyable(Type t)
        {
            // Any struct counts as copyable here; Unity copies a custom struct only when it is
            // marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return true;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
            return SerializableClass(t);
        }

        static bool SerializableClass(Type t) =>
            t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace != null && t.Namespace.StartsWith("System"));

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null field of a [Serializable] class stays null here; Unity's serializer fills
            // such a field with a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // Fields that shared one object share one copy here; Unity copies plain [Serializable]
            // classes by value, one copy per field.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (SerializableClass(t))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
                map[v] = n;
                CopyFields(v, n, t, map);
                return n;
            }
            return v;
        }
    }
}
