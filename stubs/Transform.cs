// Stand-in for Unity's Transform hierarchy and the RectTransform of UI objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 s = parentTransform.lossyScale, v = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                localPosition = new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>
        /// With worldPositionStays, Unity also changes localScale to keep the world scale; this
        /// stub keeps only position and rotation, so an object moved under a scaled parent changes
        /// size.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                if (newParent.gameObject.isPrefab && !gameObject.isPrefab) Engine.MakePrefab(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            foreach (var mb in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Engine.Refresh(mb);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

        /// <summary>Turns this object's Transform into a RectTransform, as Unity does when a UI part is added.</summary>
        internal RectTransform BecomeRect()
        {
            var rect = new RectTransform { localPosition = localPosition, localRotation = localRotation, localScale = localScale };
            rect.gameObject = gameObject;
            gameObject.components[0] = rect;
            destroyed = true;
            if (!gameObject.isPrefab)
            {
                Engine.Live.Remove(this);
                Engine.Live.Add(rect);
            }
            rect.parentTransform = parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
            foreach (var child in children)
            {
                child.parentTransform = rect;
                rect.children.Add(child);
            }
            return rect;
        }

        internal override string Shown()
        {
            Vector3 p = position, e = eulerAngles;
            string rot = string.Format("({0:0.#}, {1:0.#}, {2:0.#})", e.x, e.y, e.z);
            return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z) + (rot == "(0, 0, 0)" ? "" : " rot " + rot);
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// In Unity anchoredPosition and localPosition are tied together; here they are separate
        /// fields, so setting one leaves the other and the world position unchanged.
        /// </summary>
        public Vector2 anchoredPosition;

        internal override string Shown() { return string.Format("({0:0.##}, {1:0.##})", anchoredPosition.x, anchoredPosition.y); }
    }
}
