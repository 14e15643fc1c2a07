// Stand-in for the Unity engine's Transform: hierarchy, local and world position, rotation and
// scale, child lookup by path. Own code, written from what the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (m_Parent == newParent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasLive = gameObject.IsLive;
            if (m_Parent != null) m_Parent.Children.Remove(this);
            else Engine.Roots.Remove(gameObject);
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
                if (newParent.gameObject.m_IsAsset != gameObject.m_IsAsset) MarkAsset(gameObject, newParent.gameObject.m_IsAsset);
            }
            else if (!gameObject.m_IsAsset && !gameObject.m_Destroyed) Engine.Roots.Add(gameObject);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                if (newParent != null) { Vector3 ps = newParent.lossyScale; m_LocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z); }
                else m_LocalScale = scale;
            }
            bool nowLive = gameObject.IsLive;
            if (!wasLive && nowLive) Engine.Activate(gameObject);
            else if (wasLive && !nowLive) Engine.Deactivate(gameObject);
        }

        static void MarkAsset(GameObject go, bool asset)
        {
            go.m_IsAsset = asset;
            foreach (Transform c in go.transform.Children) MarkAsset(c.gameObject, asset);
        }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
        public Transform GetChild(int index) { return Children[index]; }
        /// <summary>Walks over a copy, so children may be moved or destroyed during the loop.</summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(Children).GetEnumerator(); }

        /// <summary>Finds a child by name or by a "a/b" path below this transform, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.Children) if (!c.m_Destroyed && c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        /// <summary>
        /// This stub multiplies scales component by component. Unity derives lossyScale from the
        /// world matrix, so it can differ under a rotated, unevenly scaled parent.
        /// </summary>
        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo); }
        void ApplyRotation(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
        }

        /// <summary>The slash-separated names from the root down to this transform.</summary>
        public string GetPath() { return m_Parent == null ? name : m_Parent.GetPath() + "/" + name; }
    }
}
