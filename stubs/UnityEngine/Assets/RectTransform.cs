// Stand-in for Unity's engine (UI): RectTransform (a plain anchor/pivot layout) and RectTransformUtility.
using System.Collections.Generic;
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { Relayout(() => m_AnchorMin = value); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Relayout(() => m_AnchorMax = value); } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { Relayout(() => m_SizeDelta = value); } }
        public Vector2 pivot { get { return m_Pivot; } set { Relayout(() => m_Pivot = value); } }

        // As in Unity, the anchored positions are what stays when a rect's layout changes: this rect and every rect
        // below it are put back at their anchored positions afterwards.
        void Relayout(System.Action change)
        {
            var kept = new List<KeyValuePair<RectTransform, Vector2>>();
            Collect(this, kept);
            change();
            foreach (var pair in kept)
                pair.Key.anchoredPosition = pair.Value;
        }

        static void Collect(RectTransform rt, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            kept.Add(new KeyValuePair<RectTransform, Vector2>(rt, rt.anchoredPosition));
            foreach (Transform child in rt)
                if (child is RectTransform c)
                    Collect(c, kept);
        }

        Vector2 ParentSize
        {
            get
            {
                var p = parent as RectTransform;
                return p != null ? p.rect.size : Vector2.zero;
            }
        }

        // Size is sizeDelta plus the part of the parent's size the anchors span; the rect sits around the pivot.
        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x;
                float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        // Where the anchors put the pivot in the parent's space when anchoredPosition is zero.
        Vector2 AnchorReference
        {
            get
            {
                var p = parent as RectTransform;
                if (p == null)
                    return Vector2.zero;
                Rect pr = p.rect;
                float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
                float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
                return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 r = AnchorReference;
                return new Vector2(localPosition.x - r.x, localPosition.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference;
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }

    public static class RectTransformUtility
    {
        // The point on the rect's plane under the screen point: straight along z with no camera (overlay), else along
        // the (orthographic) camera's view direction.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            for (var t = rect.parent; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.isRootCanvas)
                    c.DriveRootRect();
            }
            rect.GetComponent<Canvas>()?.DriveRootRect();
            Vector3 origin, dir;
            if (cam == null)
            {
                origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
                dir = Vector3.forward;
            }
            else
            {
                // With a perspective camera this differs from Unity, which casts the ray from the
                // camera through the screen point; here every ray runs parallel to the view
                // direction.
                origin = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
                dir = cam.transform.forward;
            }
            Vector3 normal = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(dir, normal);
            if (Mathf.Abs(denom) < 1e-6f)
                return false;
            // A plane behind the ray's origin gives a negative enter and still returns true,
            // unlike Unity's Plane.Raycast, which returns false in that case.
            float enter = Vector3.Dot(rect.position - origin, normal) / denom;
            worldPoint = origin + dir * enter;
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world))
                return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
        }
    }
}
