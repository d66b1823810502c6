// Stand-in for the Unity engine: the Transform hierarchy with local and world position, rotation
// and scale, and the RectTransform of the UI. Only what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are compared by full name here, unlike Unity's Find, which also
        /// accepts a path such as "A/B" and walks down it.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.name == name);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? inParent : parent.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parent == null ? point : parent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == parentTransform) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (gameObject.activeInHierarchy) Engine.Activated(gameObject);
            else if (wasActive) Engine.Deactivated(gameObject);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// The rect here is centred on the origin with sizeDelta as its size, and offsetMin and
        /// offsetMax are plain fields. In Unity the rect depends on pivot and anchors, and setting
        /// the offsets changes sizeDelta and the position.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        internal void CopyFrom(RectTransform other)
        {
            sizeDelta = other.sizeDelta;
            offsetMin = other.offsetMin;
            offsetMax = other.offsetMax;
        }
    }
}
