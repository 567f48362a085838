/*
 * Wraps one Unity Touch with the state that gestures need: a creation index for ordering, start
 * and previous positions, path length, held time, a drag flag and whether the press began over UI.
 * The owner passes each frame's fresh Touch to Update. The constructor sets the UI flags at press
 * time from the EventSystem and, with several fingers down, a raycast.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

namespace AlroZa
{
    public class TouchTracer : IComparable<TouchTracer>
    {
        public  static bool TouchDebug = false;
        /// <summary>
        /// Shared counter that gives each tracer an increasing TouchIdx, so sorting orders touches
        /// by creation.
        /// </summary>
        static int nextTouchIdx = 0;
        public int TouchIdx = -1;
        public Touch Touch;
        public Vector3 StartPosition;
        public Vector3 LastPostion;
        public float MovedDistance;
        public float TouchTime;
        public bool IsStartOnUI;
        public bool IsUI;
        public bool IsDrag = false;
        private static EventSystem current;

        public TouchTracer(Touch touch)
        {
           
            Touch = touch;

            StartPosition = touch.position;
            LastPostion = touch.position;
            TouchIdx = nextTouchIdx;
            if (TouchDebug) {
                Debug.Log("---TOUCH: Idx:" + TouchIdx + ":" + touch.phase + " FingerId:" + touch.fingerId + "---");
            }

            if (!current)
            {
                current = EventSystem.current;
            }
            if (current && (!current.enabled ||  current.IsPointerOverGameObject(touch.fingerId))) {  

                IsStartOnUI = true;
                IsUI = true;
            }

            // This check overrides the pointer result above: IsStartOnUI ends true when nothing is
            // selected or the selected object's name contains the given text, and false otherwise.
            // IsUI keeps the pointer result.
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name.Contains("LandBackGround"))
                {
                    IsStartOnUI = true;
                }
                else
                {
                    IsStartOnUI = false;
                }
                    
            }
            else
            {
                IsStartOnUI = true;
            }


            // With more than one finger down, a touch not yet marked gets a full EventSystem
            // raycast at its position.
            if (Input.touchCount > 1 && !IsStartOnUI) {
                IsStartOnUI = PointIsOverUI(touch.position.x, touch.position.y);
            }

            nextTouchIdx++;


            if (TouchDebug) {
                Debug.Log("EventSystemIsNull " + (EventSystem.current == null) + "----EventSystemDisable " + !EventSystem.current.enabled);
                Debug.Log("---END---:IsOnUI:"+IsStartOnUI);
            }

        }





        public float DeltaDistance
        {
            get {

                return Vector3.Distance(StartPosition, Touch.position);
            }
        }
       

        public bool IsTouchFinish
        {
            get {
                return Touch.phase == TouchPhase.Ended || Touch.phase == TouchPhase.Canceled;
            }
        }
        #region IComparable<TouchTracer>

        public int CompareTo(TouchTracer other)
        {
            return TouchIdx.CompareTo(other.TouchIdx);
        }

        #endregion
        /// <summary>
        /// One shared buffer, cleared before each raycast, so queries do not allocate a new list.
        /// </summary>
        private static List<RaycastResult> tempRaycastResults = new List<RaycastResult>();

        public static bool PointIsOverUI(float x, float y)

        {

            if (EventSystem.current == null)
            {
                return false;
            }
            PointerEventData pointerEventData = new PointerEventData(EventSystem.current);

            pointerEventData.position = new Vector2(x, y);

            tempRaycastResults.Clear();

            EventSystem.current.RaycastAll(pointerEventData, tempRaycastResults);

            return tempRaycastResults.Count > 0;

        }

        /// <summary>
        /// The step is added to MovedDistance before Touch is replaced, so LastPostion holds the
        /// previous frame's position. IsDrag becomes true once the distance from the start reaches
        /// the threshold and is not cleared here.
        /// </summary>
        public void Update(Touch touch)
        {
            MovedDistance += Vector3.Distance(Touch.position, touch.position);
            LastPostion = Touch.position;
            Touch = touch;
            TouchTime += Time.deltaTime;
            if (DeltaDistance >= Constant.MOVE_TRIGGER_THRESHOLD)
            {
                IsDrag = true;
            }
        }
    }

}
