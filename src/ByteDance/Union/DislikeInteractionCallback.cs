/*
 * Java proxy for the SDK's dislike callback interface, forwarding onSelected and onCancel to a C#
 * listener by posting each call through UnityDispatcher instead of calling the listener directly.
 */
using UnityEngine;

namespace ByteDance.Union
{
    sealed class DislikeInteractionCallback : AndroidJavaProxy
    {
        readonly IDislikeInteractionListener listener;

        public DislikeInteractionCallback(IDislikeInteractionListener listener)
            : base("com.bytedance.sdk.openadsdk.TTAdDislike$DislikeInteractionCallback")
        {
            this.listener = listener;
        }

        /// <summary>
        /// Lowercase names match the Java interface methods, which the proxy is invoked by name.
        /// </summary>
        public void onSelected(int position, string value)
        {
            UnityDispatcher.PostTask(() => { listener.OnSelected(position, value); });
        }

        public void onCancel()
        {
            UnityDispatcher.PostTask(() => { listener.OnCancel(); });
        }
    }
}
