/*
 * Editor tile that flips its CanHold state, on mouse-over in brush mode or on click in
 * single-click mode, both read from TileGenerator.Instance.
 */
using UnityEngine;

public class TileEditorState : TileBase
{
    private void OnMouseEnter()
    {
        if (TileGenerator.Instance.Singleclick == false && TileGenerator.Instance.Brush == true)
        {
            select = !CanHold;
            SetState(select);
        }
    }

    private void OnMouseDown()
    {
        if (TileGenerator.Instance.Singleclick == true && TileGenerator.Instance.Brush == false)
        {
            select = !CanHold;
            SetState(select);
        }
    }
}
