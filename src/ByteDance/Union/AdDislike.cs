/*
 * Wraps a Java dislike object so C# can open its dialog and register a listener, whose Java
 * callbacks are relayed through DislikeInteractionCallback.
 */
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class AdDislike
    {
        readonly AndroidJavaObject ad;

        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }

        public void ShowDislikeDialog()
        {
            ad.Call("showDislikeDialog");
        }

        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            var callback = new DislikeInteractionCallback(listener);
            ad.Call("setDislikeInteractionCallback", callback);
        }
    }
}
