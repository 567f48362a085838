/*
 * Holds one list of tile points, shaped like Land's TileShow.
 */
using System.Collections.Generic;

public class LandTileShow
{
    /// <summary>
    /// tile系列
    /// </summary>
    public List<Point> TileShow = new List<Point>();
}
