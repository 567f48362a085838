// Stand-in for Unity's engine (event system): EventSystem with its raycast over UI graphics and a plain pointer input module.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        static EventSystem() { Host.Resetting += () => s_Systems.Clear(); }

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
            // Setting null clears every system, and a system that was never registered is
            // inserted; Unity's setter only moves an already enabled system to the front.
            set
            {
                if (value == null) { s_Systems.Clear(); return; }
                s_Systems.Remove(value);
                s_Systems.Insert(0, value);
            }
        }

        public int pixelDragThreshold = 10;
        GameObject m_Selected;
        readonly Dictionary<int, PointerEventData> m_Pointers = new Dictionary<int, PointerEventData>();
        readonly List<RaycastResult> m_Results = new List<RaycastResult>();

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        protected override void OnEnable() { s_Systems.Add(this); }

        protected override void OnDisable() { s_Systems.Remove(this); }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == m_Selected)
                return;
            ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
            m_Selected = selected;
            ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
        }

        // Every active graphic that takes raycasts, sits under a canvas and holds the point; topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<KeyValuePair<Graphic, List<int>>>();
            // No raycaster components are consulted: graphics are tested directly, so physics
            // objects are never hit and a canvas needs no GraphicRaycaster, unlike Unity.
            foreach (var g in Graphic.s_Active.ToArray())
            {
                if (g == null || !g.isActiveAndEnabled || !g.raycastTarget || g.rectTransform == null)
                    continue;
                Canvas canvas = g.canvas;
                if (canvas == null || !canvas.isActiveAndEnabled || !g.BlocksRaycasts())
                    continue;
                if (RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, canvas.eventCamera))
                    hits.Add(new KeyValuePair<Graphic, List<int>>(g, DrawPath(g.transform, canvas.rootCanvas)));
            }
            hits.Sort((a, b) => Topmost(a, b));
            for (int i = 0; i < hits.Count; i++)
                raycastResults.Add(new RaycastResult { gameObject = hits[i].Key.gameObject });
        }

        // Sibling indices from the root canvas down: a later path is drawn later, so it lies on top.
        static List<int> DrawPath(Transform t, Canvas root)
        {
            var path = new List<int>();
            for (; t != null && t != root.transform; t = t.parent)
                path.Insert(0, t.GetSiblingIndex());
            return path;
        }

        static int Topmost(KeyValuePair<Graphic, List<int>> a, KeyValuePair<Graphic, List<int>> b)
        {
            Canvas ca = a.Key.canvas.rootCanvas, cb = b.Key.canvas.rootCanvas;
            bool oa = ca.renderMode == RenderMode.ScreenSpaceOverlay, ob = cb.renderMode == RenderMode.ScreenSpaceOverlay;
            if (oa != ob)
                return oa ? -1 : 1;
            if (ca.sortingOrder != cb.sortingOrder)
                return cb.sortingOrder.CompareTo(ca.sortingOrder);
            if (ca != cb)
                return cb.GetInstanceID().CompareTo(ca.GetInstanceID());
            List<int> pa = a.Value, pb = b.Value;
            for (int i = 0; i < pa.Count && i < pb.Count; i++)
                if (pa[i] != pb[i])
                    return pb[i].CompareTo(pa[i]);
            return pb.Count.CompareTo(pa.Count);
        }

        // Raycasts now at the pointer: the mouse for -1, else the touch with that finger id.
        public bool IsPointerOverGameObject(int pointerId)
        {
            // Unity answers from the input module's last processed pointer data and also has a
            // parameterless mouse form; this raycasts anew on every call.
            Vector2 pos = Input.mousePosition;
            if (pointerId >= 0)
            {
                PointerEventData last;
                bool found = false;
                foreach (var touch in Input.touches)
                    if (touch.fingerId == pointerId) { pos = touch.position; found = true; }
                if (!found)
                {
                    if (!m_Pointers.TryGetValue(pointerId, out last))
                        return false;
                    pos = last.position;
                }
            }
            var data = new PointerEventData(this) { position = pos };
            RaycastAll(data, m_Results);
            return m_Results.Count > 0;
        }

        // The input module's part: touches (or the left mouse button) become pointer down/up/click and drag events.
        protected virtual void Update()
        {
            // The input module is built in here, where Unity needs a separate module component,
            // and it sends no enter, exit, scroll, move or submit events.
            if (current != this)
                return;
            if (Input.touchCount > 0)
            {
                foreach (var t in Input.touches)
                    ProcessPointer(t.fingerId, t.position, t.phase == TouchPhase.Began,
                        t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled, true);
            }
            else
            {
                ProcessPointer(-1, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), false);
            }
        }

        void ProcessPointer(int id, Vector2 pos, bool pressed, bool released, bool isTouch)
        {
            PointerEventData data;
            if (!m_Pointers.TryGetValue(id, out data))
                m_Pointers[id] = data = new PointerEventData(this) { position = pos };
            data.delta = pos - data.position;
            data.position = pos;
            RaycastAll(data, m_Results);
            data.pointerCurrentRaycast = m_Results.Count > 0 ? m_Results[0] : default(RaycastResult);
            GameObject over = data.pointerCurrentRaycast.gameObject;

            if (pressed)
            {
                data.eligibleForClick = true;
                data.delta = Vector2.zero;
                data.dragging = false;
                data.pressPosition = pos;
                if (ExecuteEvents.GetEventHandler<ISelectHandler>(over) != m_Selected)
                    SetSelectedGameObject(null, data);
                GameObject press = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
                data.pointerPress = press != null ? press : ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            }

            if (data.pointerDrag != null && !pressed)
            {
                if (!data.dragging && (pos - data.pressPosition).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                    data.dragging = true;
                }
                if (data.dragging && data.delta != Vector2.zero)
                {
                    if (data.pointerPress != data.pointerDrag)
                    {
                        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                        data.eligibleForClick = false;
                        data.pointerPress = null;
                    }
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                }
            }

            if (released)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                {
                    // Unity sets the count on press, adding one only for a repeat within 0.3
                    // seconds; here the mouse's count only grows.
                    data.clickCount++;
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                }
                if (data.pointerDrag != null && data.dragging)
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.pointerDrag = null;
                data.dragging = false;
                if (isTouch)
                    m_Pointers.Remove(id);
            }
        }
    }
}
