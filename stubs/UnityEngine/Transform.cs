// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (no rotation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value); }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>A snapshot of the children, so they may move while it is walked.</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// On a root this does nothing, whereas Unity moves a root object to the end of the scene's
        /// root order.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parentT is not null)
            {
                parentT.children.Remove(this);
                parentT.children.Add(this);
            }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, parentT))
                return;
            bool was = go.activeInHierarchy;
            Vector3 position = WorldPosition();
            Vector3 scale = LossyScale();
            parentT?.children.Remove(this);
            parentT = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                Vector3 p = parent is null ? Vector3.zero : parent.WorldPosition();
                Vector3 s = parent is null ? Vector3.one : parent.LossyScale();
                localPosition = new Vector3(Div(position.x - p.x, s.x), Div(position.y - p.y, s.y), Div(position.z - p.z, s.z));
                localScale = new Vector3(Div(scale.x, s.x), Div(scale.y, s.y), Div(scale.z, s.z));
            }
            Host.ActiveChanged(go, was);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        Vector3 WorldPosition() => parentT is null ? localPosition : Add(parentT.WorldPosition(), Scale(parentT.LossyScale(), localPosition));

        Vector3 LossyScale() => parentT is null ? localScale : Scale(parentT.LossyScale(), localScale);

        static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            Transform t = (Transform)source;
            localPosition = t.localPosition;
            localScale = t.localScale;
        }
    }

    /// <summary>Every transform is one. The pivot is the centre.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 offsetMin { get; set; } = new Vector2(-50f, -50f);

        public Vector2 offsetMax { get; set; } = new Vector2(50f, 50f);

        /// <summary>From the parent's rect (a root's is the screen), the anchors and the offsets.</summary>
        public Rect rect
        {
            get
            {
                // The parent's size comes from the screen for a root. The pivot cannot be set, so
                // x and y are always minus half the width and height, where Unity takes them from
                // the pivot property.
                float parentWidth = Screen.width;
                float parentHeight = Screen.height;
                if (parentT is RectTransform p)
                {
                    Rect r = p.rect;
                    parentWidth = r.width;
                    parentHeight = r.height;
                }
                float width = parentWidth * (anchorMax.x - anchorMin.x) + offsetMax.x - offsetMin.x;
                float height = parentHeight * (anchorMax.y - anchorMin.y) + offsetMax.y - offsetMin.y;
                return new Rect(-width / 2f, -height / 2f, width, height);
            }
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            base.CopyFrom(source, map);
            RectTransform r = (RectTransform)source;
            anchorMin = r.anchorMin;
            anchorMax = r.anchorMax;
            offsetMin = r.offsetMin;
            offsetMax = r.offsetMax;
        }
    }
}
