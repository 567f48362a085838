/*
 * UI mesh effect that colors each vertex of a Text by its height, blending from bottomColor at the
 * lowest vertex to topColor at the highest. ModifyMesh reads all vertices, finds the vertical
 * extent, turns each vertex's y into a 0–1 fraction and passes it to CenterColor. center sets
 * which fraction gets the even mix of the two colors, moving the midpoint of the gradient up or
 * down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/TextGradient")]
[RequireComponent(typeof(Text))]
public class UICustomTextGradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    [Range(0.0f, 1.0f)]
    public float center = 0.5f;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }
        // A mesh with no vertices, such as empty text, is left as it is.
        int count = vh.currentVertCount;
        if (count == 0)
        {
            return;
        }

        List<UIVertex> verts = new List<UIVertex>();
        for (int i = 0; i < count; i++)
        {
            UIVertex vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, i);
            verts.Add(vertex);
        }

        float yTop = verts[0].position.y;
        float yBottom = verts[0].position.y;
        //获取充满y值
        for (int i = 1; i < count; i++)
        {
            float y = verts[i].position.y;
            if (y > yTop)
            {
                yTop = y;
            }
            else if (y < yBottom)
            {
                yBottom = y;
            }
        }

        // The fraction for each vertex is (y - yBottom) / filledY, so the lowest vertex gets 0 and
        // the highest 1.
        float filledY = yTop - yBottom;

        for (int i = 0; i < count; i++)
        {
            UIVertex uiVertex = verts[i];
            Color32 finalColor = 
                CenterColor(bottomColor, topColor, (uiVertex.position.y - yBottom) / filledY);
            //设置顶点颜色
            uiVertex.color = finalColor;
            vh.SetUIVertex(uiVertex, i);
        }
    }

    private Color32 CenterColor(Color32 bottom,Color32 top,float time)
    {
        // center at exactly 0 or 1 gives one flat color for the whole text.
        if(center==0)
        {
            return bottom;
        }else if(center==1)
        {
            return top;
        }

        // The bottom and top arguments are only used for the 0 and 1 cases; the blend reads the fields
        // directly.
        Color32 middleColor = Color32.Lerp(bottomColor, topColor, 0.5f);
        Color32 result = top;
        if (time < center)
        {
            // Each half is stretched to its own range: with center 0.3, a fraction of 0.65 maps to
            // (0.65 - 0.3) / 0.7 = 0.5, halfway from the middle color to topColor.
            result = Color32.Lerp(bottomColor, middleColor, (time) / (center));
        }else
        {
            result = Color32.Lerp(middleColor, topColor, (time - center) / (1 - center));
        }

        return result;
    }
}
