// Stand-in for Unity's engine (UI): ScrollRect (dragging moves its content, inertia, onValueChanged with the normalized position each frame it moved).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        bool m_Dragging;
        Vector2 m_PrevPosition;

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Vector2 velocity { get; set; }

        RectTransform ViewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;
            velocity = Vector2.zero;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
                return;
            // The screen-space delta is added to anchoredPosition unchanged, so canvas scale is
            // ignored, unlike Unity, which maps the pointer into the view's local space from where
            // the drag began.
            Vector2 delta = eventData.delta;
            SetContentAnchoredPosition(content.anchoredPosition + delta);
            float dt = Time.deltaTime;
            if (dt > 0f)
                velocity = Vector2.Lerp(velocity, new Vector2(horizontal ? delta.x : 0f, vertical ? delta.y : 0f) / dt, dt * 10f);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                m_Dragging = false;
        }

        // After a drag the content keeps moving with its velocity, which dies away by decelerationRate a second.
        // As in Unity, onValueChanged is raised here, once a frame, when the content moved (by a drag, inertia or a script).
        protected virtual void LateUpdate()
        {
            if (content == null)
                return;
            float dt = Time.deltaTime;
            if (!m_Dragging && velocity != Vector2.zero && (!inertia || dt <= 0f))
                velocity = inertia ? velocity : Vector2.zero;
            else if (!m_Dragging && velocity != Vector2.zero)
            {
                Vector2 v = velocity * Mathf.Pow(decelerationRate, dt);
                if (Mathf.Abs(v.x) < 1f) v.x = 0f;
                if (Mathf.Abs(v.y) < 1f) v.y = 0f;
                velocity = v;
                SetContentAnchoredPosition(content.anchoredPosition + v * dt);
            }
            if (content.anchoredPosition != m_PrevPosition)
            {
                m_PrevPosition = content.anchoredPosition;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        /// <summary>
        /// There is no clamping or elastic pull-back here: any position is kept as given, unlike
        /// Unity's ScrollRect, whose default Elastic movement type pulls the content back within
        /// the view's bounds.
        /// </summary>
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            Vector2 old = content.anchoredPosition;
            if (!horizontal) position.x = old.x;
            if (!vertical) position.y = old.y;
            if (position == old)
                return;
            content.anchoredPosition = position;
        }

        // The content's rect in the view's space.
        void Bounds(out Rect view, out Rect contentRect)
        {
            view = ViewRect.rect;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector3 min = ViewRect.InverseTransformPoint(corners[0]), max = ViewRect.InverseTransformPoint(corners[2]);
            contentRect = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        static float Normalized(float viewMin, float viewSize, float contentMin, float contentSize)
        {
            float room = contentSize - viewSize;
            if (room <= 0f)
                return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / room;
        }

        public Vector2 normalizedPosition
        {
            get
            {
                if (content == null)
                    return Vector2.zero;
                Bounds(out Rect view, out Rect c);
                return new Vector2(Normalized(view.xMin, view.width, c.xMin, c.width), Normalized(view.yMin, view.height, c.yMin, c.height));
            }
            set { SetNormalized(value.x, true); SetNormalized(value.y, false); }
        }

        // Moves the content so that one axis reads the given normalized position (nothing to do when it fits the view).
        void SetNormalized(float value, bool xAxis)
        {
            if (content == null)
                return;
            Bounds(out Rect view, out Rect c);
            float room = xAxis ? c.width - view.width : c.height - view.height;
            if (room <= 0f)
                return;
            float d = xAxis ? view.xMin - value * room - c.xMin : view.yMin - value * room - c.yMin;
            SetContentAnchoredPosition(content.anchoredPosition + (xAxis ? new Vector2(d, 0f) : new Vector2(0f, d)));
        }
    }
}
