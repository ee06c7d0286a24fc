// Stand-in for the Unity engine: UnityEngine.Object (with Unity's null semantics), Component,
// Behaviour, MonoBehaviour and GameObject. The life cycle itself is driven by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value ?? ""; }

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>
        /// Reference equality only; Unity's Equals compares the way its == does, so there a
        /// destroyed object equals null.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) PlayerLoop.QueueDestroy(obj);
        }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }
    }

    public class Component : Object
    {
        // The owner being built: a component's constructor already sees its gameObject.
        [ThreadStatic] internal static GameObject constructingOwner;

        internal GameObject owner;
        internal bool awoken, started, enableSent, pendingBatch;

        public Component() { owner = constructingOwner; }

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public string tag
        {
            get { return owner.tagName; }
            // Any string is accepted as a tag here; Unity throws when the tag is not defined in
            // the project.
            set { owner.tagName = value; }
        }

        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }
        internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!destroyed && awoken && !pendingBatch && owner.activeInHierarchy)
                {
                    if (value) PlayerLoop.SendEnable(this);
                    else PlayerLoop.SendDisable(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }

    public sealed class GameObject : Object
    {
        // Every component, the Transform (a RectTransform) first.
        internal readonly List<Component> components = new List<Component>();
        // Made by a building batch (scene builder, prefab) or a blank rule: see PlayerLoop's blank rules.
        internal bool blank;
        // Part of an asset loaded by Resources.Load: not in the world.
        internal bool asset;
        internal bool activeSelfFlag = true;
        internal string tagName = "Untagged";
        readonly Transform tr;

        public GameObject(string name)
        {
            this.name = name;
            blank = PlayerLoop.InBatch;
            // Every GameObject gets a RectTransform here, where Unity's new GameObject gets a
            // plain Transform.
            tr = (Transform)CreateComponent(typeof(RectTransform));
            PlayerLoop.roots.Add(this);
        }

        public Transform transform { get { return tr; } }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && !asset && ActiveChain; }
        }

        // This object and all its parents are active (an asset's tree counts as well).
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTransform)
                    if (!t.owner.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now) PlayerLoop.ActiveChanged(this, now);
        }

        public T GetComponent<T>()
        {
            if (GetComponent(typeof(T)) is T found) return found;
            // When PlayerLoop.BlankAdds agrees for this object, a missing component is added and
            // returned; Unity's GetComponent never adds one and gives null.
            if (PlayerLoop.BlankAdds(this, typeof(T))) return (T)(object)AddComponent(typeof(T));
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        internal T GetComponentInChildren<T>()
        {
            foreach (GameObject g in Walk(false))
                foreach (Component c in g.components)
                    if (c is T found && !c.destroyed) return found;
            // The same rule adds the component to this object, but only when no descendant, active
            // or not, has one; Unity's GetComponentInChildren returns null instead.
            if (PlayerLoop.BlankAdds(this, typeof(T)) && GetComponentsInChildren<T>(true).Length == 0)
                return (T)(object)AddComponent(typeof(T));
            return default(T);
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (GameObject g in Walk(includeInactive))
                foreach (Component c in g.components)
                    if (c is T found && !c.destroyed) list.Add(found);
            return list.ToArray();
        }

        // This object and its descendants, depth first; without includeInactive only active ones.
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !ActiveChain)) yield break;
            var stack = new Stack<GameObject>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                GameObject g = stack.Pop();
                if (g.destroyed) continue;
                yield return g;
                List<Transform> kids = g.tr.children;
                for (int i = kids.Count - 1; i >= 0; i--)
                    if (includeInactive || kids[i].owner.activeSelfFlag) stack.Push(kids[i].owner);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            Component c = CreateComponent(type);
            PlayerLoop.ComponentAdded(c);
            return c;
        }

        // Makes the component and attaches it, without any life cycle call.
        internal Component CreateComponent(Type type)
        {
            GameObject saved = Component.constructingOwner;
            Component.constructingOwner = this;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.owner = this;
                components.Add(c);
                return c;
            }
            finally { Component.constructingOwner = saved; }
        }

        // An active object by name, or by path "A/B" (B a child of an A; "/A/B" from a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject root in PlayerLoop.roots.ToArray())
                foreach (GameObject g in root.Walk(false))
                {
                    if (fromRoot && g != root) break;
                    if (g.name != parts[0]) continue;
                    Transform found = parts.Length == 1 ? g.tr : g.tr.Lookup(rest);
                    if (found != null && found.owner.activeInHierarchy) return found.owner;
                }
            return null;
        }
    }
}
