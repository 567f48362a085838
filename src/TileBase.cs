/*
 * Component for one grid tile drawn by a UI Image: it keeps the tile's grid coordinates, whether
 * it can hold (CanHold), and the Image's starting colour. Init must come first, since it fetches
 * the Image and caches that colour, which SetColor, ResetColor and SetState restore. SetState dims
 * a tile that cannot hold to translucent black, and SetColor marks a selection in red.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileBase : MonoBehaviour
{
    public int X;
    public int Y;
    public bool CanHold;
    public bool IsFill = false;
    public object Data = null;
	public Color color;
    public Image  image;
    protected bool select;
    public void Init(int x, int y)
    {
        X = x;
        Y = y;
        image = GetComponent<Image>();
		// Cached once here, so every later tint can be undone.
		color = this.image.color;
    }

    public void SetParent(Transform parent)
    {
        transform.SetParent(parent);
    }

    public void SetScale(float TileWidth, float TileHeight)
    {
        // Both size setters write the Image's RectTransform sizeDelta; only x and y matter.
        image.rectTransform.sizeDelta = new Vector3(TileWidth, TileHeight);
    }

    public void SetWidthAndHeight(float TileWidth, float TileHeight)
    {
        image.rectTransform.sizeDelta = new Vector3(TileWidth, TileHeight);
    }

    public void SetLocalPosition(float x, float y, float z)
    {
        transform.localPosition = new Vector3(x, y, z);
    }

    public void SetSprite(string spriteName)
    {
        image.sprite = ResourceManager.LoadSprite("grid", Constant.IMAGE_SPRITE_PATH + spriteName, false);
    }

    public void SetSpriteBySprite(Sprite sprite)
    {
        image.sprite = sprite;
    }
	public void ResetColor()
	{
		image.color = this.color;
	}

    public void SetColor(bool select)
    {
        if (select)
        {
            image.color = Color.red;
        }
        else
        {
            image.color = this.color;
        }
    }

    public void SetIsFill(bool state)
    {
        IsFill = state;
    }

    public bool GetIsFill()
    {
        return IsFill;
    }

    public void SetState(bool canHold)
    {
        CanHold = canHold;
        if (!canHold)
        {
            image.color = new Color(0, 0, 0, 0.23f);
        }
        else
        {
            image.color = this.color;
        }
    }

    public void DestroyThis()
    {
        // DestroyImmediate removes the object at once, not at the end of the frame.
        DestroyImmediate(gameObject);
    }

    public override string ToString()
    {
        return string.Format("[X:{0},Y:{1},CanHold:{2}]", X, Y, CanHold);
    }
}
