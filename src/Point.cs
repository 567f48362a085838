/// <summary>
/// Integer grid coordinate pair, as read from and written to XML.
/// </summary>
public class Point
{
    public int X;
    public int Y;

    public Point(int x, int y)
    {
        X = x;
        Y = y;
    }
}
