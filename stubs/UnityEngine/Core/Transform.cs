// Stand-in for the Unity engine: Transform as a real parent/child tree with local and world position, rotation and scale; RectTransform layout values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero, m_LocalScale = Vector3.one;
        internal Quaternion m_LocalRotation = Quaternion.identity;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.ToWorld(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.ToLocal(value);
        }

        Vector3 lossyScale => m_Parent is null ? m_LocalScale : Mul(m_Parent.lossyScale, m_LocalScale);

        Vector3 ToWorld(Vector3 p)
        {
            var q = m_LocalPosition + m_LocalRotation * Mul(m_LocalScale, p);
            return m_Parent is null ? q : m_Parent.ToWorld(q);
        }

        Vector3 ToLocal(Vector3 p)
        {
            var q = m_Parent is null ? p : m_Parent.ToLocal(p);
            return Div(Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition), m_LocalScale);
        }

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root => m_Parent is null ? this : m_Parent.root;
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            for (var t = parent; t != null; t = t.m_Parent)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child."); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_LocalScale = parent is null ? scale : Div(scale, parent.lossyScale);
            }
            gameObject.Refresh();
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent is null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        // Finds a child by name, or a descendant by a path "a/b"; inactive children are found too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public Transform FindChild(string n) => Find(n);

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// anchoredPosition is a plain value here, independent of localPosition, whereas in Unity
        /// setting either one moves the other.
        /// </summary>
        public Vector2 anchoredPosition { get; set; } = Vector2.zero;
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y);
            set
            {
                var max = offsetMax;
                sizeDelta = max - value;
                anchoredPosition = new Vector2(value.x + sizeDelta.x * pivot.x, value.y + sizeDelta.y * pivot.y);
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(anchoredPosition.x + sizeDelta.x * (1 - pivot.x), anchoredPosition.y + sizeDelta.y * (1 - pivot.y));
            set
            {
                var min = offsetMin;
                sizeDelta = value - min;
                anchoredPosition = new Vector2(min.x + sizeDelta.x * pivot.x, min.y + sizeDelta.y * pivot.y);
            }
        }

        // Size = the part of the parent's rectangle between the anchors, plus sizeDelta; a root uses the screen.
        public Rect rect
        {
            get
            {
                var ps = m_Parent is RectTransform p ? new Vector2(p.rect.width, p.rect.height) : new Vector2(Screen.width, Screen.height);
                float w = ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
    }
}
