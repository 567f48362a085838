// Stand-in for Unity's engine: Renderer and SpriteRenderer (OnBecameVisible/OnBecameInvisible against Camera.main).
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Visible;

        public bool enabled { get; set; } = true;

        // World-space corners of what it draws, in the xy plane; a point at its position by default.
        internal virtual void GetExtent(out Vector3 min, out Vector3 max) { min = max = transform.position; }

        // Once a frame: a renderer whose extent starts or stops overlapping Camera.main's view tells its object.
        internal static void SendVisibility()
        {
            var cam = Camera.main;
            foreach (var go in Scene.objects.ToArray())
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is Renderer r) || r.m_Destroyed) continue;
                    // Only Camera.main counts here, while Unity sends these messages when any
                    // camera, including the editor's scene view, starts or stops seeing the
                    // renderer.
                    bool visible = cam != null && r.enabled && go.activeInHierarchy && r.Seen(cam);
                    if (visible == r.m_Visible) continue;
                    r.m_Visible = visible;
                    go.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible");
                }
        }

        bool Seen(Camera cam)
        {
            GetExtent(out var min, out var max);
            Vector3 a = cam.WorldToScreenPoint(min), b = cam.WorldToScreenPoint(max);
            Vector3 c = cam.WorldToScreenPoint(new Vector3(min.x, max.y, min.z)), d = cam.WorldToScreenPoint(new Vector3(max.x, min.y, min.z));
            float x0 = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), x1 = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
            float y0 = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y)), y1 = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
            return a.z > 0f && x1 >= 0f && x0 <= cam.pixelWidth && y1 >= 0f && y0 <= cam.pixelHeight;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        internal override void GetExtent(out Vector3 min, out Vector3 max)
        {
            if (sprite == null) { base.GetExtent(out min, out max); return; }
            var r = sprite.rect;
            var lo = new Vector3(-sprite.pivot.x / sprite.pixelsPerUnit, -sprite.pivot.y / sprite.pixelsPerUnit, 0f);
            var hi = lo + new Vector3(r.width / sprite.pixelsPerUnit, r.height / sprite.pixelsPerUnit, 0f);
            min = transform.TransformPoint(lo);
            max = transform.TransformPoint(hi);
        }
    }
}
