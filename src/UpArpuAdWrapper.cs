/*
 * Per-format holder for an ad's load and show listeners, its position and a loaded flag.
 */
using UnityEngine;
using UnityEngine.UI;
using RenteNor;
using RenteNor.ad;
using UpArpuAds.Api;

public class UpArpuAdWrapper
{
    public AdLoadListener loadListener;
    public AdShowListener showListener;

    public string adPosition;
    public bool loaded;
}
