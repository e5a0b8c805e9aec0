// Stand-in for Unity (UnityEngine): Transform hierarchy with local/world position, rotation and scale; RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal virtual void CopyLocal(Transform t)
        {
            _localPosition = t._localPosition;
            _localRotation = t._localRotation;
            _localScale = t._localScale;
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public Transform GetChild(int index) => _children[index];
        /// <summary>
        /// Walks a snapshot of the children, so reparenting inside a foreach does not disturb the
        /// loop, unlike Unity, whose enumerator goes by child index.
        /// </summary>
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
        public void SetAsLastSibling() { if (_parent != null) { _parent._children.Remove(this); _parent._children.Add(this); } }

        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                cur = cur._children.FirstOrDefault(c => c.name == part);
                if (cur == null) return null;
            }
            return cur;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            DetachFromParent();
            _parent = p;
            if (p != null) p._children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            if (gameObject != null) World.Refresh(gameObject);
        }

        internal void DetachFromParent()
        {
            _parent?._children.Remove(this);
            _parent = null;
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal override void CopyLocal(Transform t)
        {
            base.CopyLocal(t);
            if (t is RectTransform r) { anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }

        /// <summary>
        /// Reads and writes localPosition directly, unlike Unity, which measures it from the anchor
        /// reference point, so the two agree only when the anchors meet at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta;
                if (_parent is RectTransform p)
                {
                    Vector2 ps = p.rect.size;
                    size += new Vector2((anchorMax.x - anchorMin.x) * ps.x, (anchorMax.y - anchorMin.y) * ps.y);
                }
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            float parentSize = _parent is RectTransform p ? (axis == Axis.Horizontal ? p.rect.width : p.rect.height) : 0f;
            if (axis == Axis.Horizontal) sizeDelta.x = size - (anchorMax.x - anchorMin.x) * parentSize;
            else sizeDelta.y = size - (anchorMax.y - anchorMin.y) * parentSize;
        }
        /// <summary>
        /// Does nothing in this stub; rect is worked out on every read, so there is no stored
        /// layout to refresh.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
