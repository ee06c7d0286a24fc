// Stand-in for the Unity engine: Transform (hierarchy, local and world placement), RectTransform
// (every GameObject's transform here) and Rect. World placement composes translation and scale only;
// rotations are kept and composed for eulerAngles but do not turn positions.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's place in the tree (its parent, an ordered child list or the root list)
    /// and its local position, scale and rotation, and derives world values by walking up the
    /// parent chain; SetParent moves the object through Attach and tells PlayerLoop when its active
    /// state in the hierarchy changes.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 localScl = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value.x, value.y, value.z); }
        }

        internal Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set
            {
                Quaternion world = Quaternion.Euler(value.x, value.y, value.z);
                localRot = parentTransform == null ? world : Quaternion.Inverse(parentTransform.rotation) * world;
            }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 s = lossyScale, d = point - position;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform) return;
            for (Transform t = newParent; t != null; t = t.parentTransform)
                if (t == this) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            bool wasActive = owner.activeInHierarchy;
            Attach(newParent);
            if (worldPositionStays)
            {
                position = worldPos;
                Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                localScl = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                localRot = parentTransform == null ? worldRot : Quaternion.Inverse(parentTransform.rotation) * worldRot;
            }
            bool nowActive = owner.activeInHierarchy;
            if (wasActive != nowActive) PlayerLoop.ActiveChanged(owner, nowActive);
        }

        // Moves this transform under newParent (last sibling), or to the roots; no life cycle call.
        internal void Attach(Transform newParent)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else PlayerLoop.roots.Remove(owner);
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                owner.asset = newParent.owner.asset;
            }
            else if (!owner.asset) PlayerLoop.roots.Add(owner);
        }

        // Path "A/B/C" through direct children by name, inactive ones included. On a blank object a
        // missing part is made as a blank child.
        public Transform Find(string path) { return Lookup(path, true); }

        public Transform FindChild(string path) { return Find(path); }

        // Like Find, but a missing part is made (on a blank object) only when makeBlank.
        internal Transform Lookup(string path, bool makeBlank = false)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.Child(part);
                if (next == null)
                {
                    if (!makeBlank || !t.owner.blank || t.destroyed) return null;
                    next = PlayerLoop.NewBlank(part, t).transform;
                }
                t = next;
            }
            return t;
        }

        Transform Child(string childName)
        {
            foreach (Transform c in children)
                if (!c.destroyed && c.owner.name == childName) return c;
            return null;
        }

        public int GetSiblingIndex()
        {
            if (parentTransform != null) return parentTransform.children.IndexOf(this);
            return PlayerLoop.roots.IndexOf(owner);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                PlayerLoop.roots.Remove(owner);
                PlayerLoop.roots.Insert(Mathf.Clamp(index, 0, PlayerLoop.roots.Count), owner);
                return;
            }
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    // Every GameObject's transform. anchoredPosition is the local x, y; the size is sizeDelta.
    public class RectTransform : Transform
    {
        Vector2 size = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// The rect is always centred, as in Unity with its default pivot of (0.5, 0.5); Unity
        /// offsets the rect by the pivot, which this stub does not have.
        /// </summary>
        public Rect rect { get { return new Rect(-size.x / 2f, -size.y / 2f, size.x, size.y); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
