using System.Collections.Generic;

/// <summary>
/// Level data written and read as XML by LandTools.
/// </summary>
public class Land
{
    /// <summary>
    /// 地图总宽度
    /// </summary>
    public float MapWidth;

    /// <summary>
    /// 地图总高度
    /// </summary>
    public float MapHeight;

    /// <summary>
    /// 地图tile的宽度
    /// </summary>
    public float TileWidth;

    /// <summary>
    /// 地图tile的高度
    /// </summary>
    public float TileHeight;

    /// <summary>
    /// tile系列
    /// </summary>
    public List<Point> Tile = new List<Point>();
    /// <summary>
    /// DataCreatTile builds TileShow cells walkable (CanHold true) and TileHide cells blocked.
    /// </summary>
    public List<Point> TileShow = new List<Point>();
    public List<Point> TileHide = new List<Point>();
}
