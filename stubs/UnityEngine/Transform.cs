// Stand-in for Unity's Transform and RectTransform (UnityEngine): parent and children in sibling
// order, local and world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTf;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyPose(Transform from)
        {
            localPosition = from.localPosition; localRotation = from.localRotation; localScale = from.localScale;
            parentTf = from.parentTf;
            if (parentTf != null) parentTf.children[parentTf.children.IndexOf(from)] = this;
            children.AddRange(from.children);
            foreach (var c in children) c.parentTf = this;
        }

        public Transform parent { get => parentTf; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            parentTf?.children.Remove(this);
            parentTf = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Transform root => parentTf == null ? this : parentTf.root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        /// <summary>
        /// A root object gives 0 here. Unity gives its place among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentTf == null ? 0 : parentTf.children.IndexOf(this);
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public Vector3 position
        {
            get => parentTf == null ? localPosition : parentTf.TransformPoint(localPosition);
            set => localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTf == null ? localRotation : parentTf.rotation * localRotation;
            set => localRotation = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentTf == null ? local : parentTf.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = parentTf == null ? p : parentTf.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 t) => position += rotation * t;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public enum Axis { Horizontal, Vertical }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The size is written into sizeDelta as given. Unity does this only when both anchors
            // on the axis coincide; otherwise it first subtracts the parent's anchored span.
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }
}
