/*
 * Pairs an ad position with its load and show listeners.
 */
using RenteNor.ad;

public class UnionAdWrapper
{
    public AdLoadListener loadListener;
    public AdShowListener showListener;

    public string adPosition;
}
