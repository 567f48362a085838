// Stand-in for Unity's engine: Collider2D, BoxCollider2D and the OnMouse* messages to the collider under the mouse.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        /// <summary>
        /// Only BoxCollider2D overrides this to return true, so in this stub no other collider
        /// shape is ever hit by the mouse, unlike Unity, where any 2D collider can receive the
        /// OnMouse messages.
        /// </summary>
        internal virtual bool Holds(Vector2 local) { return false; }

        static GameObject s_Over, s_Pressed;

        // What Camera.main sees under Input.mousePosition: the nearest enabled collider holding that point.
        static Collider2D Hit()
        {
            var cam = Camera.main;
            if (cam == null) return null;
            Collider2D best = null;
            float bestDepth = float.MaxValue;
            foreach (var c in FindObjectsOfType<Collider2D>())
            {
                float depth = (Quaternion.Inverse(cam.transform.rotation) * (c.transform.position - cam.transform.position)).z;
                var p = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, depth));
                if (depth < bestDepth && c.Holds(c.transform.InverseTransformPoint(p)))
                {
                    best = c;
                    bestDepth = depth;
                }
            }
            return best;
        }

        // Once a frame, as Unity's SendMouseEvents for mouse button 0.
        internal static void SendMouseEvents()
        {
            var hit = Hit();
            var over = hit != null ? hit.gameObject : null;
            if (Input.GetMouseButtonDown(0) && over != null)
            {
                s_Pressed = over;
                over.SendMessage("OnMouseDown");
            }
            else if (Input.GetMouseButton(0) && s_Pressed != null) s_Pressed.SendMessage("OnMouseDrag");
            if (Input.GetMouseButtonUp(0) && s_Pressed != null)
            {
                var pressed = s_Pressed;
                s_Pressed = null;
                pressed.SendMessage("OnMouseUp");
                if (pressed == over) pressed.SendMessage("OnMouseUpAsButton");
            }
            if (over != s_Over)
            {
                if (s_Over != null) s_Over.SendMessage("OnMouseExit");
                s_Over = over;
                if (over != null) over.SendMessage("OnMouseEnter");
            }
            else if (over != null) over.SendMessage("OnMouseOver");
        }

        internal static void Reset() { s_Over = s_Pressed = null; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Holds(Vector2 local)
        {
            return Mathf.Abs(local.x - offset.x) <= size.x / 2f && Mathf.Abs(local.y - offset.y) <= size.y / 2f;
        }
    }
}
