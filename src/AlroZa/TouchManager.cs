/*
 * Tracks up to five touches by finger id and turns their changes into UnityEvents for listeners.
 * Update feeds Input.touches through UpdateTouches every frame. That pass first retires tracers
 * already marked finished, firing drag-end or click and then up, and then hands each current touch
 * to ProcessTouch to start or advance a tracer. ForceUpdate runs a pass at once and makes the next
 * Update skip its own pass, so touches are not handled twice in one frame. Reset drops all tracers
 * and all listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace AlroZa
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class TouchManager : SingletonMonoBehaviour<TouchManager>
    {
        /// <summary>
        /// Finger ids 0 to 4 index the slots, and touches with any other id are ignored.
        /// </summary>
        private const int TRACE_MULTI_TOUCH_COUNT = 5;
        private TouchTracer[] touchArray = new TouchTracer[TRACE_MULTI_TOUCH_COUNT];

        [HideInInspector]
        public TouchEvent OnTouchDown = new TouchEvent();

        [HideInInspector]
        public TouchEvent OnTouchUp = new TouchEvent();

        [HideInInspector]
        public TouchEvent OnTouchClick = new TouchEvent();

        [HideInInspector]
        public TouchEvent OnTouchUpdate = new TouchEvent();

        [HideInInspector]
        public TouchEvent OnTouchDragBegan = new TouchEvent();

        [HideInInspector]
        public TouchEvent OnTouchDragMove = new TouchEvent();

        [HideInInspector]
        public TouchEvent OnTouchDragEnd = new TouchEvent();

        [System.Serializable]
        public class TouchEvent : UnityEvent<TouchTracer>
        {

        }

        private Touch mouseTouch = new Touch();
        private bool hasMouseTouch = false;

        private bool forceUpdate = false;

        void Start()
        {
            Input.multiTouchEnabled = true;
            forceUpdate = false;
        }

        /// <summary>
        /// Listeners have to be added again after this.
        /// </summary>
        public void Reset()
        {
            forceUpdate = false;

            for (int i = 0; i < TRACE_MULTI_TOUCH_COUNT; i++)
            {
                touchArray[i] = null;
            }

            OnTouchDown.RemoveAllListeners();
            OnTouchUp.RemoveAllListeners();
            OnTouchClick.RemoveAllListeners();
            OnTouchUpdate.RemoveAllListeners();

            OnTouchDragBegan.RemoveAllListeners();
            OnTouchDragMove.RemoveAllListeners();
            OnTouchDragEnd.RemoveAllListeners();
        }

        private void UpdateTouches()
        {
            UpdateTouches(Input.touches);
        }

        public void ForceUpdate()
        {
            // Calls made before the next Update do nothing, because Update is what clears the
            // flag.
            if (forceUpdate) return;
            forceUpdate = true;
            UpdateTouches();
        }

        void Update()
        {
            if (forceUpdate)
            {
                // Skips this frame's pass because ForceUpdate already ran one.
                forceUpdate = false;
                return;
            }

            UpdateTouches();
        }

        private void UpdateTouches(Touch[] updatearray)
        {
            // Retiring comes before new touches are handled, so a finished tracer frees its slot
            // and a new touch with the same finger id can begin in this same pass.
            for (int i = 0; i < TRACE_MULTI_TOUCH_COUNT; i++)
            {
                TouchTracer tracer = touchArray[i];
                if (tracer != null && tracer.IsTouchFinish)
                {
                    // A finished touch fires drag-end if it ever became a drag and click
                    // otherwise, and it fires up in both cases.
                    if (tracer.IsDrag)
                    {
                        OnTouchDragEnd.Invoke(tracer);
                    }
                    else
                    {
                        OnTouchClick.Invoke(tracer);
                    }
                    OnTouchUp.Invoke(tracer);

                    if (TouchTracer.TouchDebug)
                    {
                        Debug.Log("---TOUCHEND: Idx:" + tracer.TouchIdx + ":" + tracer.Touch.phase + "---");
                    }

                    touchArray[i] = null;
                }
            }
            if (updatearray != null)
            {
                foreach (Touch t in updatearray)
                {
                    ProcessTouch(t);
                }
            }
        }

        private void ProcessTouch(Touch touch)
        {
            if (touch.fingerId < 0 || touch.fingerId >= TRACE_MULTI_TOUCH_COUNT)
            {
                return;
            }

            TouchTracer tracer = touchArray[touch.fingerId];

            if (tracer == null)
            {
                // A tracer starts only in the Began phase while an enabled EventSystem exists. A
                // touch first seen in a later phase never reaches Began again, so it stays
                // untracked.
                if (touch.phase == TouchPhase.Began && EventSystem.current != null && EventSystem.current.enabled)
                {
                    tracer = new TouchTracer(touch);
                    touchArray[touch.fingerId] = tracer;
                    OnTouchDown.Invoke(tracer);
                }
                return;
            }

            // Captured before Update runs. In the pass where a touch turns into a drag, update and
            // drag-began fire; from the next pass on, update and drag-move fire.
            bool oldIsDrag = tracer.IsDrag;

            tracer.Update(touch);

            OnTouchUpdate.Invoke(tracer);

            if (oldIsDrag)
            {
                OnTouchDragMove.Invoke(tracer);
            }

            if (oldIsDrag != tracer.IsDrag)
            {
                OnTouchDragBegan.Invoke(tracer);
            }
        }

        /// <summary>
        /// Filters on IsStartOnUI, so passing false returns touches that did not start on UI. The
        /// list is sorted by TouchTracer's own ordering.
        /// </summary>
        public List<TouchTracer> GetTouches(bool withUITouch = true)
        {
            List<TouchTracer> list = new List<TouchTracer>();
            for (int i = 0; i < TRACE_MULTI_TOUCH_COUNT; i++)
            {
                if (touchArray[i] != null && touchArray[i].IsStartOnUI == withUITouch)
                {
                    list.Add(touchArray[i]);
                }
            }
            list.Sort();
            return list;
        }

        /// <summary>
        /// Same as GetTouches, but it filters on IsUI instead of IsStartOnUI.
        /// </summary>
        public List<TouchTracer> GetUITouches(bool withUITouch = true)
        {
            List<TouchTracer> list = new List<TouchTracer>();
            for (int i = 0; i < TRACE_MULTI_TOUCH_COUNT; i++)
            {
                if (touchArray[i] != null && touchArray[i].IsUI == withUITouch)
                {
                    list.Add(touchArray[i]);
                }
            }
            list.Sort();
            return list;
        }

        public TouchTracer GetTouchByFingerId(int fingerId)
        {
            // An id of -1 returns the tracer in slot 0, and ids of 5 or more return null.
            if (fingerId == -1)
            {
                return touchArray[0];
            }

            if (fingerId >= TRACE_MULTI_TOUCH_COUNT)
            {
                return null;
            }
            return touchArray[fingerId];
        }
    }
}
