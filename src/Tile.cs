/// <summary>
/// TileBase with nothing added; every behaviour comes from TileBase.
/// </summary>
public class Tile : TileBase
{
}
