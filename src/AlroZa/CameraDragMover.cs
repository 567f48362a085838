/*
 * Drives an orthographic camera from touch input once per LateUpdate. UpdateTouch reads up to two
 * touches from the TouchManager singleton. CameraUpdate then advances a timed size tween and runs
 * either a focus move or drag, pinch, inertia and edge scrolling. CameraBorderFix then pushes the
 * camera back inside the limits stored by SetCameraBorder. While a focus mode is active, drag,
 * pinch, inertia and edge scrolling are skipped. Start has to run before most public methods,
 * because they use the Camera that Start takes from the same GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AlroZa;

namespace AlroZa
{
    public class CameraDragMover : MonoBehaviour
    {
        /// <summary>
        /// Per-axis speed ramp for edge scrolling. The sign of the cap passed to Update sets the
        /// direction. In this class CurrentMaxSpeed is written only by Reset.
        /// </summary>
        public class AxisMove
        {
            public float CurrentSpeed;
            public float CurrentMaxSpeed;

            public AxisMove()
            {
            }

            public void Reset()
            {
                CurrentSpeed = 0;
                CurrentMaxSpeed = 0;
            }

            /// <summary>
            /// A negative cap flips startspeed and acceleration, so the speed grows in magnitude
            /// toward the cap. A speed of exactly zero is treated as a new start and jumps to
            /// startspeed; later calls add acceleration*deltaTime and clamp at the cap. Example:
            /// cap -400, start 100, accel 200 gives -100, then -100-200*dt each frame until -400.
            /// If the cap's sign flips while moving, the clamp snaps the speed straight to the new
            /// cap.
            /// </summary>
            public float Update(float maxspeed, float startspeed, float acceleration)
            {
                // A zero cap means the touch is outside every edge band. The speed goes to zero,
                // so the next nonzero cap restarts from startspeed.
                if (maxspeed == 0) {
                    Reset();
                }
                else {
                    if (maxspeed < 0) {
                        startspeed *= -1;
                        acceleration *= -1;
                    }

                    if (CurrentSpeed == 0) {
                        CurrentSpeed = startspeed;
                    }
                    else {
                        CurrentSpeed += acceleration * Time.deltaTime;
                        if (CurrentSpeed < 0) {
                            CurrentSpeed = CurrentSpeed < maxspeed ? maxspeed : CurrentSpeed;
                        }
                        else if (CurrentSpeed > 0) {
                            CurrentSpeed = CurrentSpeed > maxspeed ? maxspeed : CurrentSpeed;
                        }
                    }
                }

                return CurrentSpeed;
            }

        }

        /// <summary>
        /// Selects the branch handleFocusMove runs. Any value other than NONE makes CameraUpdate
        /// skip drag and edge scrolling.
        /// </summary>
        public enum FocusType
        {
            NONE = 0,
            POSITION = 1,
            TRANSFORM = 2,
        }

        /// <summary>
        /// Default size limits for CalculateOrthographicSize. Pinch and ZoomOrthoCamera clamp to
        /// the instance fields MinCameraSize/MaxCameraSize instead.
        /// </summary>
        static public float MIN_CAM_SIZE = 1;
        static public float MAX_CAM_SIZE = 15;

        /// <summary>
        /// When hasFocusOffset is set, focusOffSetDelta is added to the followed target's position
        /// in TRANSFORM focus.
        /// </summary>
        bool hasFocusOffset = false;
        Vector3 focusOffSetDelta = Vector3.zero;

        /// <summary>
        /// When set, CalculateOrthographicSize clamps to MinCameraSize/MaxCameraSize instead of the
        /// static defaults.
        /// </summary>
        [Header("摄像机聚焦")]
        public bool FocusUseCustomOrthoSize;
        [Header("聚焦目标")]
        public Transform FocusTarget;
        /// <summary>
        /// Elapsed and total seconds of the POSITION glide; their ratio is the lerp factor.
        /// </summary>
        float _focusMoveTime;
        float _focusMoveTotalTime;
        /// <summary>
        /// Camera position, not the looked-at point, where the POSITION glide ends.
        /// </summary>
        public Vector3 FocusTargetPosition;
        private Vector3 focusStartPosition;

        /// <summary>
        /// State of the size tween, which ScaleToOrthographicSize starts and
        /// handleOrthographicSizeScale advances.
        /// </summary>
        private bool isOrthoScale = false;
        public float scaleTargetOrthoSize;
        private float scaleStartOrthoSize;

        public static CameraDragMover Current;
        private Camera attachedCamera;
        /// <summary>
        /// Finger separation from the previous frame. Pinch zoom multiplies the size by old/new
        /// distance.
        /// </summary>
        private Vector2 oldTouchVector;
        private float oldTouchDistance;
        /// <summary>
        /// Touch count from the previous UpdateTouch, capped at 2. Its change from one frame to the
        /// next starts or stops inertia.
        /// </summary>
        private int touchCount;
        /// <summary>
        /// Limits for pinch and ZoomOrthoCamera. Their span also sets the tween rate in
        /// ScaleToOrthographicSize.
        /// </summary>
        [Header("摄像机缩放配置")]
        [Header("手动缩放")]
        public float MinCameraSize = 1f;
        public float MaxCameraSize = 15f;
        [Header("聚焦建筑物")]
        public float FocusBuildingCameraSize = 3.0f;
        [Header("聚焦NPC")]
        public float FocusCitizenCameraSize = 2.0f;
        [Header("摄像机起始Size")]
        public float StartCameraSize = 5.0f;
        /// <summary>
        /// Edge scrolling stays off until EnableBorderMove.
        /// </summary>
        private bool borderMoveEnable;
        FocusType _focustype;

        [Header("摄像机拖拽结束属性")]
        [Header("摄像机拖拽后减速度")]
        public float DragFinishAccelerate = 0.5f;
        [Header("拖拽结束速度比例k1")]
        public float DragFinishK1 = 0.2f;
        [Header("拖拽结束距离最大值")]
        public float DragFinishDistanceMax = 0.5f;

        float _orthoScaleTotalTime;
        float _orthoMoveTime;

        bool isFocusing;

        /// <summary>
        /// Multiplier on the vertical half-height margin in SetCameraBorder.
        /// </summary>
        public float FULL_LENGTH = 500f;
        private Action OnFocusPositionFinishAction;

        /// <summary>
        /// Upper bound on the POSITION glide time. It is also the time a full
        /// MinCameraSize-to-MaxCameraSize tween takes.
        /// </summary>
        public float FocusMaxMoveTime = 0.5f;
        //摄像机聚焦最小移动速率
        public float FocusMinSpeed = 200;

        /// <summary>
        /// Slots 0 and 1 hold the first two active touches. Slot 0 keeps its last tracer after all
        /// fingers lift.
        /// </summary>
        TouchTracer[] touchTracerArray = new TouchTracer[2];
        bool isEnable = true;
        /// <summary>
        /// Left, right, bottom and top limits, in that order. Slots 0–1 use only x and slots 2–3
        /// only y; null leaves that side unbounded.
        /// </summary>
        Vector3?[] borders = new Vector3?[4];
        bool dragMoveEnable = true;
        private float lastFocusOrthoSize = 1;
        /// <summary>
        /// About √3, the cotangent of the 30 degrees noted on rotSin. It converts a height drop
        /// into forward ground distance.
        /// </summary>
        readonly float rotCot = 1.7321f;
        readonly float rotSin = Mathf.Sin(Mathf.PI / 6f);              //30度
        /// <summary>
        /// The last one-finger drag frame: its world step, the total displacement since touch
        /// start, and that frame's deltaTime. DragFinishInertiaStart and HandleDragFinishInertia
        /// turn these into the glide.
        /// </summary>
        Vector3 currentDragFinishTransDirect;
        Vector3 currentDragFinishTransDistance;
        float dragFinishDeltaTime;
        float DragFinishInertiaCurrentSpeed;
        float DragFinishInertiaStartSpeed;

        /// <summary>
        /// Paired by index with BorderMoveDistanceLevel. With the defaults, a touch within 25 px of
        /// an edge gets 400, within 50 gets 300 and within 75 gets 200, in pixels per second.
        /// </summary>
        public float[] BorderMoveSpeedLevel = new float[]{ 400,300,200};
        public float[] BorderMoveDistanceLevel = new float[]{25,50,75};
        public float BorderMoveStartSpeed = 100;
        public float BorderMoveAcceleration = 200;
        /// <summary>
        /// Latest signed edge-scroll speeds, in screen pixels per second.
        /// </summary>
        public float CurrentBorderMoveSpeedX;
        public float CurrentBorderMoveSpeedY;

        AxisMove moveX = new AxisMove();
        AxisMove moveY = new AxisMove();
        /// <summary>
        /// World half-extents of the view used for border clamping. x is recomputed every frame; y
        /// is set and scaled only in SetCameraBorder.
        /// </summary>
        Vector3 deltaScreenSize;

        /// <summary>
        /// When false, CameraUpdate skips all movement, but touches are still tracked and the
        /// border clamp still runs.
        /// </summary>
        public bool Enable
        {
            get { return isEnable; }
            set { isEnable = value; }
        }
        /// <summary>
        /// Sets the size directly, without clamping. A running tween overwrites it on the next
        /// frame.
        /// </summary>
        public float OrthographicSize
        {
            get { return attachedCamera.orthographicSize; }
            set { attachedCamera.orthographicSize = value; }
        }

        /// <summary>
        /// With touchCount zeroed, fingers already down look like a new press on the next frame,
        /// which stops inertia instead of starting it.
        /// </summary>
        public void EnableDragMove()
        {
            touchCount = 0; //强置归0，使拖拽开始
            DragFinishInertiaStop();
            dragMoveEnable = true;
        }
        public void DisableDragMove()
        {
            dragMoveEnable = false;
        }

        /// <summary>
        /// Resets both axis ramps so edge scrolling starts again from BorderMoveStartSpeed.
        /// </summary>
        public void EnableBorderMove()
        {
            DragFinishInertiaStop();

            moveX.Reset();
            moveY.Reset();
            borderMoveEnable = true;
        }

        public void DisableBorderMove()
        {
            borderMoveEnable = false;
        }


        public void SetCamera(Camera cam)
        {
            attachedCamera = cam;
        }


        public Camera GetCamera()
        {
            return attachedCamera;
        }
        /// <summary>
        /// Current points at the instance that ran Awake most recently.
        /// </summary>
        void Awake()
        {
            Current = this;
        }

        // Use this for initialization
        void Start()
        {
            // Requires a Camera on the same GameObject.
            Camera cam = gameObject.GetComponent<Camera>();
            SetCamera(cam);
            cam.orthographicSize = StartCameraSize;
            EnableDragMove();
            // SetCameraBorder reads attachedCamera and the current size, so it must come after the
            // two lines above.
            SetCameraBorder(new Vector3(0, 0, 0), new Vector3(1280, 720, 0));//设置初始限制
        }



        Vector3 TransformToWorldPoint(Vector3 inputpos)
        {
            return attachedCamera.ScreenToWorldPoint(inputpos);
        }

        /// <summary>
        /// Copies the first two touches into touchTracerArray and uses the change in count to drive
        /// inertia. One finger going to none starts the glide, and no fingers going to any stops
        /// it. Going from two fingers straight to none does not start inertia.
        /// </summary>
        void UpdateTouch()
        {
            List<TouchTracer> touches = SingletonMonoBehaviour<TouchManager>.Instance.GetTouches(true);
            int activeTouchCount = touches.Count;
            if (activeTouchCount > 2) {
                activeTouchCount = 2;
            }

            TouchTracer first = null;
            TouchTracer second = null;
            if (activeTouchCount > 0) {
                first = touches[0];
            }

            if (activeTouchCount == 2) {
                second = touches[1];
            }

            if (first != null && first != touchTracerArray[0]) {
                touchTracerArray[0] = first;
            }

            // Resetting the baseline when the second tracer changes keeps the first pinch frame
            // from jumping. first is always non-null when second is, since both come from the same
            // list.
            if (second != touchTracerArray[1]) {
                touchTracerArray[1] = second;
                if (second != null) {
                    oldTouchVector = first.Touch.position - second.Touch.position;
                    oldTouchDistance = oldTouchVector.magnitude;
                }
            }

            if (activeTouchCount == 0 && touchCount == 1) {
                DragFinishInertiaStart();
            }

            if (activeTouchCount > 0 && touchCount == 0) {
                DragFinishInertiaStop();
            }

            touchCount = activeTouchCount;
        }

      

        private FocusType focusType
        {
            set
            {
                _focustype = value;
            }
            get
            {
                return _focustype;
            }
        }


        /// <summary>
        /// Clamps the requested size, or the current size when null, to the active limits. Example
        /// with defaults: 20 → 15, 0.5 → 1, null with current size 4 → 4.
        /// </summary>
        public float CalculateOrthographicSize(float? size)
        {
            float result = attachedCamera.orthographicSize;
            float maxSize = MAX_CAM_SIZE;
            float minSize = MIN_CAM_SIZE;

            if(FocusUseCustomOrthoSize)
            {
                maxSize = MaxCameraSize;
                minSize = MinCameraSize;
            }
            if(size != null)
            {
                result = (float)size;
            }

            if (result > maxSize)
            {
                result = maxSize;
            }
            else if(result < minSize)
            {
                result = minSize;
            }
            return result;
        }

        /// <summary>
        /// Returns the screen-pixel position of a world point as seen by Camera.main, not
        /// attachedCamera. The conversion to Vector2 drops z.
        /// </summary>
        public Vector2 UIPositionToScreenOffSet(Vector3 focusPosition)
        {
            Vector3 unitScreen = Camera.main.WorldToScreenPoint(focusPosition);
            return unitScreen;
        }

        /// <summary>
        /// With a root given, the point is trans.localPosition mapped through rootTrans instead of
        /// trans.position. A null trans gives zero.
        /// </summary>
        public Vector2 UIPositionToScreenOffSet(Transform trans,Transform rootTrans)
        {
            if(trans == null)
            {
                return Vector2.zero;
            }
            Vector3 worldPos = trans.position;
            if(rootTrans !=null) {

                worldPos = rootTrans.TransformPoint(trans.localPosition);
            }
            
            return UIPositionToScreenOffSet(worldPos);
        }



        /// <summary>
        /// A null element gives no offset. Otherwise the element's screen position goes to the
        /// screen-point overload.
        /// </summary>
        public Vector3 CalculateOffsetVector(Transform uiTrans, Transform uiLayerTransform = null, float? orthoSize = null)
        {
            if(uiTrans == null)
            {
                return Vector3.zero;
            }
            Vector2 screenOffSet = UIPositionToScreenOffSet(uiTrans, uiLayerTransform);
            return CalculateOffsetVector(screenOffSet, orthoSize);
        }


        /// <summary>
        /// Takes the world offset from the screen point to the screen centre and scales it by
        /// target size over current size, since view spans grow linearly with size. It returns x,
        /// with the y component divided by rotSin placed in z. Example: size 5 → 10 with an offset
        /// of (1, 0.5) gives (2, 1), returned as (2, 0, 2).
        /// </summary>
        public Vector3 CalculateOffsetVector(Vector2 screenOffSet,float? orthoSize)
        {
            Vector3 worldScreenCenter = attachedCamera.ScreenToWorldPoint(new Vector2(Screen.width / 2, Screen.height / 2));
            Vector3 worldPosition = attachedCamera.ScreenToWorldPoint(screenOffSet);
            Vector3 worldOffSet = worldScreenCenter - worldPosition;
            float orthoScale = CalculateOrthographicSize(orthoSize) / attachedCamera.orthographicSize;
            worldOffSet *= orthoScale;
            return new Vector3(worldOffSet.x, 0, worldOffSet.y / rotSin);
        }



        /// <summary>
        /// The tween rate is (MaxCameraSize − MinCameraSize) / FocusMaxMoveTime, and fixTime acts
        /// as a minimum duration. Example: span 14 and 0.5 s give 28 per second, so 5 → 3 takes
        /// about 0.071 s, or fixTime if that is longer. A zero duration becomes 0.01 s so the
        /// tween's percent never divides by zero.
        /// </summary>
        public void ScaleToOrthographicSize(float orthoSize, float fixTime = 0)
        {
            float moveToSize = CalculateOrthographicSize(orthoSize);
            scaleStartOrthoSize = attachedCamera.orthographicSize;
            scaleTargetOrthoSize = moveToSize;
            float speed = (MaxCameraSize - MinCameraSize) / FocusMaxMoveTime;
            float moveTime = Mathf.Abs(scaleStartOrthoSize - scaleTargetOrthoSize) / speed;
            _orthoScaleTotalTime = moveTime > fixTime ? moveTime : fixTime;
            if (_orthoScaleTotalTime <= 0)
            {
                _orthoScaleTotalTime = 0.01f;
            }
            _orthoMoveTime = 0;
            isOrthoScale = true;
        }

        /// <summary>
        /// Point at height pos.y that the camera currently looks at. It keeps x and moves z forward
        /// by the height drop times rotCot. Example: camera at (0, 10, 0) with pos.y 0 gives (0, 0,
        /// 17.321).
        /// </summary>
        public Vector3 CalculateCurrentLookPosition(Vector3 pos)
        {
            Vector3 oldpos = attachedCamera.transform.position;
            return new Vector3(oldpos.x, pos.y, oldpos.z + (oldpos.y - pos.y) * rotCot);
        }

        /// <summary>
        /// The shift has zero y, so camera height and look geometry stay the same and one step
        /// lands exactly.
        /// </summary>
        public void LookAtPosition(Vector3 position)
        {
            DragFinishInertiaStop();
            Vector3 currentLookPos = CalculateCurrentLookPosition(position);
            attachedCamera.transform.position += position - currentLookPos;
        }

        /// <summary>
        /// Sets the size at once, with no tween, before computing the offset. The offset then uses
        /// the new size, and its scale factor is 1.
        /// </summary>
        public void LookAtPosition(Vector3 position, Transform offsetTransform, Transform layerTransform,float orthoSize)
        {
            Vector3 targetPos = position;

            float orthographicSize = CalculateOrthographicSize(orthoSize);
            attachedCamera.orthographicSize = orthographicSize;
            targetPos += CalculateOffsetVector(offsetTransform,layerTransform, orthographicSize);

            LookAtPosition(targetPos);
        }


        public void LookAtPosition(Vector3 position, Vector2 offSet,  float orthoSize)
        {
            Vector3 targetPos = position;

            float orthographicSize = CalculateOrthographicSize(orthoSize);
            attachedCamera.orthographicSize = orthographicSize;
            targetPos += CalculateOffsetVector(offSet,orthographicSize);

            LookAtPosition(targetPos);
        }

        /// <summary>
        /// Saves the size so FinishFocus can tween back to it.
        /// </summary>
        public void StartFocus()
        {
            lastFocusOrthoSize = attachedCamera.orthographicSize;
            isFocusing = true;
        }
        /// <summary>
        /// If StartFocus was never called, the saved size is the initial 1, clamped by the tween.
        /// </summary>
        public void FinishFocus()
        {
            isFocusing = false;
            StopFocus();
            if (lastFocusOrthoSize != attachedCamera.orthographicSize)
            {
                ScaleToOrthographicSize(lastFocusOrthoSize);
            }
        }
        /// <summary>
        /// Ends either focus mode without firing the position callback. The callback stays stored
        /// until it is cleared or replaced.
        /// </summary>
        public void StopFocus()
        {
            focusType = FocusType.NONE;
            FocusTarget = null;
            
        }

        public void ClearFocusPositionFinishAction()
        {
            OnFocusPositionFinishAction = null;
        }

        // 聚焦到位置：相机在 FocusMaxMoveTime 内（至少以 FocusMinSpeed）滑到使 position 位于视线上，结束时回调
        public void FocusPosition(Vector3 position, Action onFinish = null)
        {
            // Inertia is stopped first so it cannot resume after the glide.
            DragFinishInertiaStop();
            focusStartPosition = attachedCamera.transform.position;
            // The target is the current position shifted by the same amount LookAtPosition would
            // apply.
            FocusTargetPosition = focusStartPosition + position - CalculateCurrentLookPosition(position);
            _focusMoveTime = 0;
            // Example with FocusMinSpeed 200 and FocusMaxMoveTime 0.5: 50 units takes 0.25 s, and
            // 300 units is capped at 0.5 s (600 per second). The 0.01 floor avoids a zero divisor.
            _focusMoveTotalTime = Mathf.Max(0.01f, Mathf.Min(FocusMaxMoveTime, Vector3.Distance(focusStartPosition, FocusTargetPosition) / FocusMinSpeed));
            OnFocusPositionFinishAction = onFinish;
            focusType = FocusType.POSITION;
        }

        // 跟随物体，直到 StopFocus 或物体被销毁
        public void FocusTransform(Transform target)
        {
            DragFinishInertiaStop();
            FocusTarget = target;
            focusType = FocusType.TRANSFORM;
        }

        /// <summary>
        /// POSITION lerps by elapsed fraction; Vector3.Lerp clamps above 1, so the final frame
        /// lands exactly. TRANSFORM moves by the shift that would put the target in view, limited
        /// to FocusMinSpeed·deltaTime per frame.
        /// </summary>
        void handleFocusMove()
        {
            if (focusType == FocusType.POSITION)
            {
                _focusMoveTime += Time.deltaTime;
                float percent = _focusMoveTime / _focusMoveTotalTime;
                attachedCamera.transform.position = Vector3.Lerp(focusStartPosition, FocusTargetPosition, percent);
                if (_focusMoveTime >= _focusMoveTotalTime)
                {
                    if (OnFocusPositionFinishAction != null)
                    {
                        OnFocusPositionFinishAction();
                        ClearFocusPositionFinishAction();
                    }
                    focusType = FocusType.NONE;
                }

            }
            else if (focusType == FocusType.TRANSFORM)
			{
                // Unity's overloaded == reports a destroyed target as null, which ends following.
                if(FocusTarget == null)
                {
                    focusType = FocusType.NONE;
                    FocusTarget = null;
                    return;
                }

				Vector3 curPos = attachedCamera.transform.position;
				Vector3 focusPos = CalculateCurrentLookPosition(FocusTarget.position);
				
				Vector3 targetPos = FocusTarget.position;
                if(hasFocusOffset)
                {
                    targetPos += focusOffSetDelta;
                }
				Vector3 delta = targetPos - focusPos;
                Vector3 lastPos = curPos + delta;
				
				
				// Example: with FocusMinSpeed 200 at 60 fps, each step is capped at about 3.33
				// units and moves along delta's direction.
				float targetDistance = Vector3.Distance(targetPos,focusPos);
				float maxMoveDistance = Time.deltaTime * FocusMinSpeed; 
				if(targetDistance > maxMoveDistance){
					lastPos = curPos + delta.normalized*maxMoveDistance;		
				}
				
				attachedCamera.transform.position = lastPos;
			}
		}

        /// <summary>
        /// Mathf.Lerp clamps its factor, so the last tween frame sets the target size exactly.
        /// </summary>
        void handleOrthographicSizeScale()
        {
            if(isOrthoScale)
            {
                _orthoMoveTime += Time.deltaTime;
                float percent = _orthoMoveTime / _orthoScaleTotalTime;
                attachedCamera.orthographicSize = Mathf.Lerp(scaleStartOrthoSize, scaleTargetOrthoSize, percent);
                if(_orthoMoveTime >= _orthoScaleTotalTime)
                {
                    isOrthoScale = false;
                }
            }
        }

        /// <summary>
        /// The size tween runs in every mode. Touches made during a focus are ignored apart from
        /// tracking.
        /// </summary>
        void CameraUpdate()
        {
            if (!isEnable)
            {
                return;
            }
            handleOrthographicSizeScale();
            if (focusType != FocusType.NONE)
            {
                handleFocusMove();

            }
            else
            {
                HandleDragMove();
                HandleBorderMove();
            }
        }

        //计算3d移动位移
        Vector3 GetTouchDeltaPos(Vector2 lastMousePos,Vector2 currentMousePos)
        {
            // The order last-minus-current moves the camera against the finger, so the scene
            // follows the finger.
            Vector3 deltaPos = attachedCamera.ScreenToWorldPoint(lastMousePos)
                - attachedCamera.ScreenToWorldPoint(currentMousePos);
            // Removes the z component, leaving world x and y.
            deltaPos = Vector3.ProjectOnPlane(deltaPos, Vector3.forward);
            deltaPos.z *= 2f; // 向上下拖拽时视角宽度会增加（几何知识），故这里乘2倍以减少其影响
            return deltaPos;
        }

        /// <summary>
        /// Uses the count from this frame's UpdateTouch: one finger pans, two pinch, none runs
        /// inertia.
        /// </summary>
        void HandleDragMove()
        {
            if (!dragMoveEnable)
            {
                return;
            }

            switch (touchCount)
            {
                case 1:
                    // This frame's step comes from LastPostion to current, and the throw distance
                    // from StartPosition to current. Both divide z by rotSin, as
                    // CalculateOffsetVector does.
                    Vector3 deltaPos = GetTouchDeltaPos(touchTracerArray[0].LastPostion, touchTracerArray[0].Touch.position);
                    deltaPos.z  /= rotSin;
                    attachedCamera.transform.position +=  deltaPos;

                    Vector3 currentDeltaPos = GetTouchDeltaPos(touchTracerArray[0].StartPosition, touchTracerArray[0].Touch.position);
                    currentDeltaPos.z /= rotSin;
                    // The last pan frame's step and deltaTime are what inertia replays after
                    // release.
                    currentDragFinishTransDirect = deltaPos;
                    currentDragFinishTransDistance = currentDeltaPos;
                    dragFinishDeltaTime = Time.deltaTime;
                    break;
                case 2:
                    Vector2 newTouchVector = touchTracerArray[0].Touch.position - touchTracerArray[1].Touch.position;
                    float newTouchDistance = newTouchVector.magnitude;
                    // Example: spreading the fingers from 100 to 200 px halves the size (zoom in),
                    // and the result is clamped.
                    attachedCamera.orthographicSize = attachedCamera.orthographicSize * oldTouchDistance / newTouchDistance;
                    attachedCamera.orthographicSize = Mathf.Clamp(attachedCamera.orthographicSize, MinCameraSize, MaxCameraSize);

                    // 记录当前触点间向量长度，以便下次计算
                    oldTouchVector = newTouchVector;
                    oldTouchDistance = newTouchDistance;
                    break;
                case 0:
                    HandleDragFinishInertia();
                    break;
            }

        }

        /// <summary>
        /// inertiaPercent runs from DragFinishK1 up to 1, depending on the throw distance relative
        /// to DragFinishDistanceMax of the screen width in world units. The start speed is that
        /// percent over the last frame's deltaTime. Example: K1 0.2 and a throw at half the
        /// reference give 0.6, a start speed of 36 at 60 fps, and a glide of 36 /
        /// DragFinishAccelerate seconds.
        /// </summary>
        void DragFinishInertiaStart()
        {
            float orthoSizeDistance = Vector3.Distance(
                attachedCamera.ScreenToWorldPoint(new Vector3(Screen.width * DragFinishDistanceMax, 0f, 0f)), 
                attachedCamera.ScreenToWorldPoint(Vector3.zero));
            float throwDistance = Vector3.Distance(Vector3.zero, currentDragFinishTransDistance);
            float inertiaPercent = DragFinishK1 + ((1f - DragFinishK1) * Mathf.Min(1f, throwDistance / orthoSizeDistance));

            // A zero deltaTime, such as when no pan frame was recorded, gives no glide and avoids
            // dividing by zero.
            if (dragFinishDeltaTime == 0)
            {
                DragFinishInertiaStartSpeed = 0;
                DragFinishInertiaCurrentSpeed = 0;
            }
            else
            {
                DragFinishInertiaStartSpeed = inertiaPercent / dragFinishDeltaTime;
                DragFinishInertiaCurrentSpeed = DragFinishInertiaStartSpeed;
            }
        }

        public void DragFinishInertiaStop()
        {
            DragFinishInertiaCurrentSpeed = 0;
        }

        /// <summary>
        /// Each frame repeats the last pan step scaled by current/start speed, so the step shrinks
        /// linearly to zero. The step is applied per frame, not per second.
        /// </summary>
        void HandleDragFinishInertia()
        {
            if (DragFinishInertiaCurrentSpeed > 0)
            {
                DragFinishInertiaCurrentSpeed -= DragFinishAccelerate *Time.deltaTime;
                if (DragFinishInertiaCurrentSpeed > 0 && DragFinishInertiaStartSpeed != 0)
                {
                    attachedCamera.transform.position += currentDragFinishTransDirect  * (DragFinishInertiaCurrentSpeed / DragFinishInertiaStartSpeed);
                }
            }

        }

        /// <summary>
        /// Only the first touch counts. Each axis picks a signed cap from its edge band and ramps
        /// through AxisMove. Pixel speed becomes world units via 2·orthoSize/pixelHeight and is
        /// applied along the camera's own right and up axes. This runs in the same frame as drag.
        /// </summary>
        void HandleBorderMove()
        {
            if (!borderMoveEnable)
            {
                return;
            }

            List<TouchTracer> touches = SingletonMonoBehaviour<TouchManager>.Instance.GetTouches(true);


            if (touches.Count == 0)
            {
                moveX.Reset();
                moveY.Reset();
            }
            else if (touches.Count > 0)
            {

                Vector2 touchPosition = touches[0].Touch.position;
                float maxSpeedX = checkBorderSpeedLevel(touchPosition.x,Screen.width);
                float maxSpeedY = checkBorderSpeedLevel(touchPosition.y, Screen.height);
                CurrentBorderMoveSpeedX = moveX.Update(maxSpeedX, BorderMoveStartSpeed, BorderMoveAcceleration);
                CurrentBorderMoveSpeedY = moveY.Update(maxSpeedY, BorderMoveStartSpeed, BorderMoveAcceleration);

                Vector3 localTranslate = new Vector3(CurrentBorderMoveSpeedX * Time.deltaTime,CurrentBorderMoveSpeedY*Time.deltaTime);

                 attachedCamera.transform.position += attachedCamera.transform.TransformDirection(localTranslate*attachedCamera.orthographicSize/ attachedCamera.pixelHeight*2);

            }

        }

        /// <summary>
        /// Narrow bands are tested first, so the innermost matching band wins: negative near 0,
        /// positive near bordermax. Example with defaults and width 1280: x 20 → −400, x 1240 →
        /// 300, x 1220 → 200, x 600 → 0.
        /// </summary>
        private float checkBorderSpeedLevel(float x,float bordermax)
        {
            for (int i = 0; i < BorderMoveDistanceLevel.Length; i++)
            {
                if (x <= BorderMoveDistanceLevel[i])
                {
                    return BorderMoveSpeedLevel[i] * -1;
                }
                else if (x >= bordermax - BorderMoveDistanceLevel[i])
                {
                    return BorderMoveSpeedLevel[i];
                }
            }
            return 0;
        }

        /// <summary>
        /// Moves the camera toward zoomTowards by the fraction actually zoomed over the old size,
        /// keeping its height. amount is recomputed after clamping, so a clamped zoom moves less.
        /// Example: size 5 with amount 1 gives size 4 and a 20% move toward the point.
        /// </summary>
        void ZoomOrthoCamera(Vector3 zoomTowards, float amount)
        {
            Camera camera = attachedCamera;
            float oldOrthoSize = camera.orthographicSize;

            // Make sure the requested change is within the minimum & maximum bounds
            camera.orthographicSize -= amount;
            camera.orthographicSize = Mathf.Clamp(camera.orthographicSize, MinCameraSize, MaxCameraSize);
            amount = oldOrthoSize - camera.orthographicSize;
            // Move the camera towards the desired position
            Vector3 cameraPosition = camera.transform.position;
            float cameraY = cameraPosition.y;
            float change = (1.0f / oldOrthoSize * amount);
            cameraPosition += (zoomTowards - cameraPosition) * change;
            cameraPosition.y = cameraY;
            
            camera.transform.position = cameraPosition;
        }



        /// <summary>
        /// The border clamp runs last, so this frame's moves end inside the limits.
        /// </summary>
        void LateUpdate()
        {
            UpdateTouch();
            CameraUpdate();
            CameraBorderFix();
        }
        
        /// <summary>
        /// Converts corner positions into camera-position limits at the current camera height. A
        /// corner's height gap is divided by rotCot; example: camera y 10, corner y 0 → 10 −
        /// 10/1.7321 ≈ 4.23. The y range is then narrowed by the scaled half-height: 1/1.5 of it at
        /// the bottom and 2.5 times it at the top.
        /// </summary>
        public void SetCameraBorder(Vector3 bottomLeftPos,Vector3 topRightPos)
        {
            Vector3 oldpos = attachedCamera.transform.position;
            Vector3 borderBottomLeft = new Vector3(bottomLeftPos.x, oldpos.y - (oldpos.y - bottomLeftPos.y) / rotCot, bottomLeftPos.z);
            Vector3 borderTopRight = new Vector3(topRightPos.x, oldpos.y - (oldpos.y - topRightPos.y) / rotCot, topRightPos.z);

            // cameraScale grows the y margin the more the camera is zoomed in when this runs.
            // CameraBorderFix does not recompute that margin.
            float cameraScale = MaxCameraSize/attachedCamera.orthographicSize;
            deltaScreenSize.x = Vector3.Distance(
               attachedCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0f, 0f)), 
               attachedCamera.ScreenToWorldPoint(Vector3.zero));
            deltaScreenSize.y = Vector3.Distance(
                attachedCamera.ScreenToWorldPoint(new Vector3(0f, Screen.height / 2, 0f)),
                attachedCamera.ScreenToWorldPoint(Vector3.zero));
            deltaScreenSize.z = 0f;
            deltaScreenSize.y = deltaScreenSize.y * FULL_LENGTH * cameraScale;

            borderBottomLeft.y = borderBottomLeft.y + deltaScreenSize.y /1.5f;
            borderTopRight.y = borderTopRight.y - deltaScreenSize.y *(2.5f);
            
            
            Vector3 xLeft = new Vector3(borderBottomLeft.x, 0, 0);
            Vector3 xRight = new Vector3(borderTopRight.x, 0, 0);
            Vector3 yBottom = new Vector3(0, borderBottomLeft.y, 0);
            Vector3 yTop = new Vector3(0, borderTopRight.y, 0);
            borders[0] = xLeft;
            borders[1] = xRight;
            borders[2] = yBottom;
            borders[3] = yTop;
        }

        private void CameraBorderFix()
        {
            // 横向半宽按当前缩放重新计算，缩放后视野仍不越过左右边界
            deltaScreenSize.x = Vector3.Distance(
               attachedCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0f, 0f)),
               attachedCamera.ScreenToWorldPoint(Vector3.zero));
            // On each axis, a view wider than the border span is centred between both borders.
            // Otherwise the camera is pushed back inside each border present. Example: x borders
            // 0..100, half-width 10, camera x 95 → 90.
            Vector3 worldPosition = attachedCamera.transform.position;
            bool validx = true;
            if (borders[0] != null && borders[1] != null)
            {
                if (deltaScreenSize.x * 2 >= borders[1].Value.x - borders[0].Value.x)
                {
                    worldPosition = new Vector3((borders[1].Value.x + borders[0].Value.x) / 2, worldPosition.y, worldPosition.z);

                    validx = false;
                }
            }
            if (validx)
            {
                if (borders[0] != null)
                {
                    float deltaX = worldPosition.x - deltaScreenSize.x - borders[0].Value.x;
                    if (deltaX < 0)
                    {
                        worldPosition = new Vector3(worldPosition.x - deltaX, worldPosition.y, worldPosition.z);
                    }
                }
                if (borders[1] != null)
                {
                    float deltaX = worldPosition.x + deltaScreenSize.x - borders[1].Value.x;
                    if (deltaX > 0)
                    {
                        worldPosition = new Vector3(worldPosition.x - deltaX, worldPosition.y, worldPosition.z);
                    }
                }
            }


            bool validy = true;

            if (borders[2] != null && borders[3] != null)
            {
                
                // Uses the y margin fixed in SetCameraBorder, not the current zoom.
                if (deltaScreenSize.y * 2 >= borders[3].Value.y - borders[2].Value.y)
                {
                    worldPosition = new Vector3(worldPosition.x, (borders[3].Value.y + borders[2].Value.y) / 2, worldPosition.z);
                    validy = false;
                }
            }
            if (validy)
            {
                if (borders[2] != null)
                {
                    float deltaY = worldPosition.y - deltaScreenSize.y - borders[2].Value.y;
                    if (deltaY < 0)
                    {
                        worldPosition = new Vector3(worldPosition.x, (worldPosition.y - deltaY), worldPosition.z);
                    }
                }
                if (borders[3] != null)
                {
                    float deltaY = worldPosition.y + deltaScreenSize.y - borders[3].Value.y;
                    if (deltaY > 0)
                    {
                        worldPosition = new Vector3(worldPosition.x, (worldPosition.y - deltaY), worldPosition.z);
                    }
                }
            }

            attachedCamera.transform.position = worldPosition;
        }


    }
}
