// Stand-in for the ByteDance Union ad SDK: FeedAd, the Java feed ad object that DrawFeedAd extends.
using UnityEngine;

namespace ByteDance.Union
{
    public class FeedAd
    {
        internal readonly AndroidJavaObject ad;

        internal FeedAd(AndroidJavaObject ad)
        {
            this.ad = ad;
        }
    }
}
