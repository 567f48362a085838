// Stand-in for Unity's engine (UI): Canvas and CanvasGroup (namespace UnityEngine, as in Unity).
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;

        // The outermost canvas this one is nested in (itself when it has none above).
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                        root = c;
                }
                return root;
            }
        }

        public bool isRootCanvas { get { return rootCanvas == this; } }

        // The camera screen points are seen through: none for an overlay canvas.
        internal Camera eventCamera
        {
            get
            {
                var root = rootCanvas;
                return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
            }
        }

        void OnEnable() { DriveRootRect(); }

        void LateUpdate() { DriveRootRect(); }

        // An overlay (or camera-less) root canvas covers the screen: its rect is the screen, centred on it.
        internal void DriveRootRect()
        {
            var rt = transform as RectTransform;
            if (rt == null || renderMode == RenderMode.WorldSpace || (renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null) || !isRootCanvas)
                return;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / scaleFactor, Screen.height / scaleFactor);
            rt.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
