// Stand-in for UnityEngine: Transform (hierarchy, local and world position, rotation and scale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public partial class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public void SetSiblingIndex(int index) { if (parentTransform == null) return; var l = parentTransform.children; l.Remove(this); l.Insert(Math.Max(0, Math.Min(index, l.Count)), this); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform)) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; SetLossyScale(scale); }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                if (nowActive) PlayerLoop.Activate(gameObject); else PlayerLoop.Deactivate(gameObject);
            }
        }

        void SetLossyScale(Vector3 s)
        {
            var ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
            localScale = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var d = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 t, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? TransformDirection(t) : t; }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Rotate(axis * angle, relativeTo); }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public partial class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }
}
