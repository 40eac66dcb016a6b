// Stand-in for Unity's Transform and RectTransform (the engine does not run here): the hierarchy
// (parent, ordered children, sibling index, Find by path) and local/world position, rotation and
// scale. Every GameObject here carries a RectTransform, so UI code finds one on any object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        Self
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value.normalized; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        internal Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!ReferenceEquals(t.m_parent, null))
                    t = t.m_parent;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
                throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) && ReferenceEquals(m_parent, null) || ReferenceEquals(p, m_parent))
                return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasActive = m_gameObject.activeInHierarchy;
            if (!ReferenceEquals(m_parent, null))
                m_parent.children.RemoveAll(c => ReferenceEquals(c, this));
            m_parent = p;
            if (!ReferenceEquals(p, null))
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : scale.x, ps.y != 0 ? scale.y / ps.y : scale.y, ps.z != 0 ? scale.z / ps.z : scale.z);
            }
            if (wasActive != m_gameObject.activeInHierarchy)
                Engine.ActiveChanged(m_gameObject);
        }

        public int GetSiblingIndex()
        {
            if (ReferenceEquals(m_parent, null))
                return Engine.RootIndex(m_gameObject);
            return m_parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object is left where it is in this stub, unlike Unity, which moves it to that
            // place among the scene's root objects.
            if (ReferenceEquals(m_parent, null))
                return;
            List<Transform> list = m_parent.children;
            list.RemoveAll(c => ReferenceEquals(c, this));
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        // A child by name, or a path of names separated by '/'; inactive children included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.m_gameObject.name == part)
                    {
                        next = c;
                        break;
                    }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x != 0 ? v.x / s.x : v.x, s.y != 0 ? v.y / s.y : v.y, s.z != 0 ? v.z / s.z : v.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) =>
            localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // The objects of this subtree, parents before children; inactive ones (and what is under
        // them) only when asked for.
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !m_gameObject.activeInHierarchy)
                yield break;
            yield return m_gameObject;
            foreach (Transform c in children.ToArray())
            {
                if (!includeInactive && !c.m_gameObject.m_activeSelf)
                    continue;
                foreach (GameObject go in c.Walk(includeInactive))
                    yield return go;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        // Centred on the pivot, sized by sizeDelta (anchors are not modelled).
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
