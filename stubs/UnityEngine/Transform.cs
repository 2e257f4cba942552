// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, sibling order, local and world
// position (world = parent world + parent lossyScale x local; rotations are kept, not applied), scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Quaternion rotationLocal = Quaternion.identity;
        private Vector3 eulerLocal;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform)
            {
                return;
            }
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            Attach(newParent);
            if (worldPositionStays)
            {
                position = worldPosition;
                localScale = Divide(worldScale, parentTransform == null ? new Vector3(1f, 1f, 1f) : parentTransform.lossyScale);
                rotation = worldRotation;
            }
            EngineLoop.RefreshTree(gameObject);
        }

        internal void Attach(Transform newParent)
        {
            if (!ReferenceEquals(parentTransform, null))
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                EngineLoop.roots.Remove(this);
            }
            parentTransform = newParent;
            if (!ReferenceEquals(newParent, null))
            {
                newParent.children.Add(this);
            }
            else
            {
                EngineLoop.roots.Add(this);
            }
        }

        private List<Transform> Siblings
        {
            get { return !ReferenceEquals(parentTransform, null) ? parentTransform.children : EngineLoop.roots; }
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Multiply(parentTransform.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Multiply(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return Divide(point - position, lossyScale);
        }

        public Quaternion localRotation
        {
            get { return rotationLocal; }
            set
            {
                rotationLocal = value;
                eulerLocal = value.eulerAngles;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return eulerLocal; }
            set
            {
                eulerLocal = value;
                rotationLocal = Quaternion.Euler(value);
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? rotationLocal : parentTransform.rotation * rotationLocal; }
            set
            {
                if (parentTransform == null)
                {
                    localRotation = value;
                    return;
                }
                Quaternion parentRotation = parentTransform.rotation;
                localRotation = new Quaternion(-parentRotation.x, -parentRotation.y, -parentRotation.z, parentRotation.w) * value;
            }
        }

        private static Vector3 Multiply(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            rotationLocal = other.rotationLocal;
            eulerLocal = other.eulerLocal;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        /// <summary>
        /// Unity measures anchoredPosition from the anchor reference point, so it differs from
        /// localPosition whenever that point is away from the parent's pivot; this stub always
        /// reads and writes x and y of localPosition.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// The size comes from sizeDelta alone here, unlike Unity, where stretched anchors
        /// (anchorMin unlike anchorMax) add that share of the parent's size; sizeDelta (100, 50)
        /// with pivot (0.5, 0.5) gives a rect at (-50, -25), 100 by 50.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal void CopyRectFrom(RectTransform other)
        {
            CopyFrom(other);
            sizeDelta = other.sizeDelta;
            pivot = other.pivot;
            anchorMin = other.anchorMin;
            anchorMax = other.anchorMax;
        }
    }
}
