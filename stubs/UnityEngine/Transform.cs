// Stand-in for Unity's Transform and RectTransform (the engine does not run here): the hierarchy
// (parent, ordered children, sibling index, Find by path) and local/world position, rotation and
// scale. Every GameObject here carries a RectTransform, so UI code finds one on any object.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        public bool hasChanged { get; set; }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; hasChanged = true; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value.normalized; hasChanged = true; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; hasChanged = true; }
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

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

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
                m_parent.children.Remove(this);
            m_parent = p;
            if (!ReferenceEquals(p, null))
                p.children.Add(this);
            Engine.ParentChanged(this);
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
            if (ReferenceEquals(m_parent, null))
                return;
            List<Transform> list = m_parent.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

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

        public Transform FindChild(string n) => Find(n);

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.m_parent)
                if (ReferenceEquals(t, p))
                    return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray())
                c.SetParent(null, true);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x != 0 ? v.x / s.x : v.x, s.y != 0 ? v.y / s.y : v.y, s.z != 0 ? v.z / s.z : v.z);
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        }

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
                localRotation = m_localRotation * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
                localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
            else
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f)
                rotation = Quaternion.LookRotation(d, worldUp);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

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
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchoredPosition;
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); }
            set { anchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }

        // The size is sizeDelta plus the parent's size times the anchors' spread.
        public Rect rect
        {
            get
            {
                Vector2 parentSize = m_parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
                Vector2 size = sizeDelta + Vector2.Scale(parentSize, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = m_parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
            int i = (int)axis;
            Vector2 sd = sizeDelta;
            sd[i] = size - parentSize[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = sd;
        }

        public void ForceUpdateRectTransforms()
        {
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }
    }
}
