// Stand-in for the Unity engine (UnityEngine): Object, Component, Behaviour and GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = "";
        [NonSerialized] int m_Id = ++s_NextId;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public int GetInstanceID() => m_Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => (object)o != null && !o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && !Alive(this));
        public override int GetHashCode() => m_Id;
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_Id = ++s_NextId; o.m_Destroyed = false; return o; }

        // ---- destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            EngineHost.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // When the target is not a root, this stub marks that object's root as kept across
            // loads. Unity only warns and keeps nothing, since it accepts only root objects or
            // components on root objects.
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        // ---- find ----
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        /// <summary>An array of the asked type (a Texture[] for typeof(Texture)), as the engine returns.</summary>
        public static Object[] FindObjectsOfType(Type type) => EngineHost.FindObjects(type, false);

        // ---- instantiate ----
        public static Object Instantiate(Object original) => Cloner.Clone(original);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name
        {
            get => m_GameObject != null ? m_GameObject.name : base.name;
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) EngineHost.Refresh(mb); }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_Prefab;      // a registered prefab (not in the scene)
        [NonSerialized] internal bool m_Building;    // a clone under construction (not in the scene yet)
        [NonSerialized] internal bool m_Dying;       // being destroyed
        [NonSerialized] internal bool m_DontDestroy;
        [NonSerialized] string m_Tag = "Untagged";
        [NonSerialized] int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool building, bool rect = false)
        {
            this.name = name;
            m_Building = building;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineHost.s_Objects.Add(this);
        }

        public Transform transform => m_Transform;
        /// <summary>
        /// This stub accepts any tag string and turns null into "Untagged". Unity rejects a tag
        /// that is not defined in the project's tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public int layer { get => m_Layer; set => m_Layer = value; }
        public bool activeSelf => m_ActiveSelf;
        /// <summary>Own flag and every parent's flag set.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        /// <summary>In the scene (not a prefab, not a clone under construction, not destroyed) and active in hierarchy.</summary>
        internal bool LiveActive
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    var g = t.m_GameObject;
                    if (!g.m_ActiveSelf || g.m_Prefab || g.m_Building || g.m_Dying) return false;
                }
                return true;
            }
        }
        internal bool Live
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    var g = t.m_GameObject;
                    if (g.m_Prefab || g.m_Building || g.m_Dying) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineHost.RefreshTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) return MakeRect();
            // Only the first type named by each RequireComponent is added here. Unity also adds
            // the second and third types the attribute can name.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            return c;
        }
        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) { EngineHost.s_Behaviours.Add(mb); EngineHost.Refresh(mb); }
        }
        RectTransform MakeRect()
        {
            if (m_Transform is RectTransform r) return r;
            var old = m_Transform;
            r = new RectTransform();
            r.m_GameObject = this;
            r.m_LocalPosition = old.m_LocalPosition; r.m_LocalRotation = old.m_LocalRotation; r.m_LocalScale = old.m_LocalScale;
            r.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = r;
            r.m_Children.AddRange(old.m_Children);
            foreach (var ch in r.m_Children) ch.m_Parent = r;
            m_Components[0] = r;
            m_Transform = r;
            old.m_Destroyed = true;
            return r;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var t in m_Transform.m_Children.ToArray())
                foreach (var g in t.m_GameObject.Tree(includeInactive)) yield return g;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var g in Tree(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent<T>(); if (c != null) return c;
            }
            return default(T);
        }

        // ---- messages ----
        public void SendMessage(string methodName)
        {
            bool any = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) any |= EngineHost.SendTo(mb, methodName, null);
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----
        /// <summary>An active scene object by name, or by path "a/b/c" ("/a/b" starts at a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                var parts = name.Trim('/').Split('/');
                string rest = string.Join("/", parts.Skip(1));
                foreach (var g in EngineHost.LiveObjects())
                {
                    if (g.name != parts[0] || (rooted && g.m_Transform.m_Parent != null)) continue;
                    var t = rest.Length == 0 ? g.m_Transform : g.m_Transform.Find(rest);
                    if (t != null && t.m_GameObject.LiveActive) return t.m_GameObject;
                }
                return null;
            }
            foreach (var g in EngineHost.LiveObjects()) if (g.name == name && g.LiveActive) return g;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub. Unity throws for such a tag.
            foreach (var g in EngineHost.LiveObjects()) if (g.m_Tag == tag && g.LiveActive) return g;
            return null;
        }
    }
}
