// A stand-in for the Unity engine API, written for this project: Transform and RectTransform (no rotation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Vector3 scale = Vector3.one;

        public virtual Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? scale : Vector3.Scale(parentTransform.lossyScale, scale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        /// <summary>
        /// A point maps by world position plus component-wise lossy scale, e.g. a parent at
        /// (10,0,0) with lossy scale (2,2,2) maps local (1,0,0) to (12,0,0); Unity's TransformPoint
        /// also applies rotation, so results differ once anything is rotated.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 s = lossyScale;
            Vector3 d = point - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            Attach(parent);
            if (worldPositionStays)
            {
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                scale = new Vector3(parentScale.x == 0 ? 0 : worldScale.x / parentScale.x,
                    parentScale.y == 0 ? 0 : worldScale.y / parentScale.y,
                    parentScale.z == 0 ? 0 : worldScale.z / parentScale.z);
                position = worldPosition;
            }
            Engine.RefreshTree(gameObject);
        }

        internal void Attach(Transform parent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.RemoveAll(x => ReferenceEquals(x, this));
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list, where Unity
        /// throws UnityException.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform != null)
            {
                List<Transform> list = parentTransform.children;
                list.RemoveAll(x => ReferenceEquals(x, this));
                list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        internal Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        internal Vector2 anchored;
        internal Vector2 size = new Vector2(100f, 100f);
        internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return anchorMinValue; }
            set { anchorMinValue = value; }
        }

        public Vector2 anchorMax
        {
            get { return anchorMaxValue; }
            set { anchorMaxValue = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return anchored; }
            set { anchored = value; }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchored - Vector2.Scale(size, pivotValue); }
            set
            {
                Vector2 offset = value - offsetMin;
                size -= offset;
                anchored += Vector2.Scale(offset, Vector2.one - pivotValue);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchored + Vector2.Scale(size, Vector2.one - pivotValue); }
            set
            {
                Vector2 offset = value - offsetMax;
                size += offset;
                anchored += Vector2.Scale(offset, pivotValue);
            }
        }

        Rect ParentRect(out bool hasParent)
        {
            RectTransform parentRect = parentTransform as RectTransform;
            hasParent = parentRect != null;
            return hasParent ? parentRect.rect : new Rect(0, 0, 0, 0);
        }

        public Rect rect
        {
            get
            {
                bool hasParent;
                Rect p = ParentRect(out hasParent);
                Vector2 s = hasParent ? Vector2.Scale(p.size, anchorMaxValue - anchorMinValue) + size : size;
                return new Rect(-pivotValue.x * s.x, -pivotValue.y * s.y, s.x, s.y);
            }
        }

        Vector2 AnchorReference()
        {
            bool hasParent;
            Rect p = ParentRect(out hasParent);
            if (!hasParent)
            {
                return Vector2.zero;
            }
            Vector2 anchor = anchorMinValue + Vector2.Scale(anchorMaxValue - anchorMinValue, pivotValue);
            return p.position + Vector2.Scale(p.size, anchor);
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector3(reference.x + anchored.x, reference.y + anchored.y, localPos.z);
            }
            set
            {
                Vector2 reference = AnchorReference();
                anchored = new Vector2(value.x - reference.x, value.y - reference.y);
                localPos = new Vector3(0, 0, value.z);
            }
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

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and the screen point is used as a world point, so the result is
        /// always true, while Unity returns false when the point cannot be projected onto the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 local = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
