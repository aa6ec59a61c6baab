// Stand-in for Unity's Transform and RectTransform: a 2D hierarchy of positions, z rotations and
// scales, with the lookups and sibling moves the scripts use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        float localAngle;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentField; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        float worldAngle => localAngle + (parentField == null ? 0 : parentField.worldAngle);
        internal Vector3 lossyScale => parentField == null ? localScale : Mul(localScale, parentField.lossyScale);

        public Vector3 position
        {
            get => parentField == null ? localPosition : parentField.TransformPoint(localPosition);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, worldAngle);
            set => localAngle = value.angle - (parentField == null ? 0 : parentField.worldAngle);
        }

        internal float angle { get => worldAngle; set => localAngle = value - (parentField == null ? 0 : parentField.worldAngle); }

        public Vector3 right => Rotate(new Vector3(1, 0, 0), worldAngle);
        public Vector3 up => Rotate(new Vector3(0, 1, 0), worldAngle);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + Rotate(Mul(localScale, p), localAngle);
            return parentField == null ? inParent : parentField.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentField == null ? p : parentField.InverseTransformPoint(p);
            Vector3 v = Rotate(inParent - localPosition, -localAngle);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        static Vector3 Rotate(Vector3 v, float degrees)
        {
            double r = degrees * System.Math.PI / 180;
            float c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        /// <summary>Keeps the world position, as Unity's SetParent(parent) does.</summary>
        public void SetParent(Transform newParent)
        {
            // Only world position is restored; local angle and scale stay, so world rotation and
            // scale shift, unlike Unity's SetParent(parent), which keeps all three.
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(newParent);
            position = world;
            if (!was && gameObject.activeInHierarchy) PlayerLoop.Activate(gameObject);
            else if (was && !gameObject.activeInHierarchy) PlayerLoop.Deactivate(gameObject);
        }

        internal void SetParentRaw(Transform newParent)
        {
            if (parentField == null) PlayerLoop.roots.Remove(this); else parentField.children.Remove(this);
            parentField = newParent;
            if (newParent == null) PlayerLoop.roots.Add(this); else newParent.children.Add(this);
        }

        List<Transform> siblings => parentField == null ? PlayerLoop.roots : parentField.children;
        public void SetAsFirstSibling() { siblings.Remove(this); siblings.Insert(0, this); }
        public void SetAsLastSibling() { siblings.Remove(this); siblings.Add(this); }

        /// <summary>A path of child names split by '/'; an empty name is this transform.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part == "") continue;
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal virtual void CopyTo(Transform other)
        {
            other.localPosition = localPosition;
            other.localAngle = localAngle;
            other.localScale = localScale;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// Always centred on the origin and sized by sizeDelta alone; Unity also uses the pivot and
        /// anchors.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }

        internal override void CopyTo(Transform other)
        {
            base.CopyTo(other);
            if (other is RectTransform r) r.sizeDelta = sizeDelta;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen and the canvas share units here, so the local point is the offset from the rectangle's position.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored, rotation and scale aren't undone and it always returns true;
            // Unity projects through the camera and can return false.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
