using System;
using UnityEngine;

namespace RenteNor.ad
{
    /// <summary>
    /// Forwards each load result to its optional callback after logging it, as AdShowListener does
    /// for show events.
    /// </summary>
    public class AdLoadListener
    {
        public TTListenerParams1 onSuccessListener;
        public TTListenerParams2 onErrorListener;

        // Called when the ad is loaded.
        public void onSuccess(string codeID)
        {
            Debug.Log(String.Format("AdLoadListener onSuccess {0} codeID:{1}", "onSuccess", codeID));
            if (onSuccessListener != null)
            {
                onSuccessListener.Invoke(codeID);
            }
        }

        // Called when the ad fails to load.
        public void onError(string codeID, string message)
        {
            Debug.Log(String.Format("AdLoadListener onError {0} codeID:{1}, message:{2}", "onError",
                codeID, message));
            if (onErrorListener != null)
            {
                onErrorListener.Invoke(codeID, message);
            }
        }
    }
}
