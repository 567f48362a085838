// Stand-in for Unity's engine (UI): Graphic, MaskableGraphic, Image, Text, their mesh (VertexHelper, UIVertex) and BaseMeshEffect.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            m_Verts.Add(new UIVertex { position = position, normal = Vector3.back, color = color, uv0 = uv0 });
        }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        internal List<UIVertex> Vertices { get { return m_Verts; } }

        // A quad (bottom-left, top-left, top-right, bottom-right) as two triangles.
        internal void AddQuad(float x0, float y0, float x1, float y1, Color32 color)
        {
            int start = m_Verts.Count;
            AddVert(new Vector3(x0, y0), color, new Vector2(0f, 0f));
            AddVert(new Vector3(x0, y1), color, new Vector2(0f, 1f));
            AddVert(new Vector3(x1, y1), color, new Vector2(1f, 1f));
            AddVert(new Vector3(x1, y0), color, new Vector2(1f, 0f));
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        internal static readonly List<Graphic> s_Active = new List<Graphic>();

        Color m_Color = Color.white;
        bool m_VertsDirty = true;
        List<UIVertex> m_Mesh = new List<UIVertex>();

        public bool raycastTarget { get; set; } = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                        return c;
                }
                return null;
            }
        }

        // Stand-in only: the vertices of the last rebuilt mesh, after every mesh effect (rebuilt first if dirty).
        public IList<UIVertex> meshVertices
        {
            get
            {
                if (m_VertsDirty)
                    Rebuild();
                return m_Mesh.AsReadOnly();
            }
        }

        public virtual void SetVerticesDirty() { m_VertsDirty = true; }
        /// <summary>
        /// Only the vertices are marked dirty here, whereas Unity's SetAllDirty also marks layout
        /// and material dirty, so nothing in this stub rebuilds layout after a sprite change or an
        /// enable.
        /// </summary>
        public virtual void SetAllDirty() { SetVerticesDirty(); }

        // As Unity's canvas update: the graphic's own mesh, then ModifyMesh of every mesh effect on the object.
        public void Rebuild()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (var effect in GetComponents<BaseMeshEffect>())
                effect.ModifyMesh(vh);
            m_Mesh = new List<UIVertex>(vh.Vertices);
            m_VertsDirty = false;
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            vh.AddQuad(r.xMin, r.yMin, r.xMax, r.yMax, color);
        }

        protected virtual void LateUpdate()
        {
            if (m_VertsDirty)
                Rebuild();
        }

        protected override void OnEnable() { s_Active.Add(this); SetAllDirty(); }
        protected override void OnDisable() { s_Active.Remove(this); }

        // False when a CanvasGroup above turns raycasts off.
        internal bool BlocksRaycasts()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.blocksRaycasts)
                    return false;
                if (g != null && g.enabled && g.ignoreParentGroups)
                    break;
            }
            return true;
        }
    }

    /// <summary>
    /// Empty in this stub: unlike Unity's MaskableGraphic, there is no maskable flag, and no Mask,
    /// RectMask2D or stencil clipping ever affects these graphics.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        /// <summary>
        /// Setting the sprite only marks the graphic dirty, so the mesh stays the base rect quad
        /// with 0..1 UVs, unlike Unity's Image, which builds its mesh from the sprite, its image
        /// type and preserveAspect.
        /// </summary>
        Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); }
        }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { value = value ?? ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); }
        }

        // A quad per visible character, fontSize high and half as wide, laid from the rect's top-left line by line.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Unlike Unity's Text, this layout uses no font, wrapping, alignment or rich text: a
            // line runs past the rect's right edge, and only '\n' starts a new one.
            vh.Clear();
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            float w = m_FontSize * 0.5f, h = m_FontSize;
            float x = r.xMin, top = r.yMax;
            foreach (char ch in m_Text)
            {
                if (ch == '\n') { x = r.xMin; top -= h; continue; }
                if (!char.IsWhiteSpace(ch))
                    vh.AddQuad(x, top - h, x + w, top, color);
                x += w;
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);

        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
    }
}
