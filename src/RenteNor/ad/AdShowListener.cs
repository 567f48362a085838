/*
 * Receives ad display events for an ad code ID, logs each one with Debug.Log, and forwards it to
 * the matching delegate field. Callers set only the delegates they need, and any delegate left
 * null makes that event a log line only. Errors are the only event that passes a second string,
 * the message.
 */
using System;
using UnityEngine;

namespace RenteNor.ad
{
    public class AdShowListener
    {
        public TTListenerParams1 onAdClickedListener;
        public TTListenerParams1 onAdShowListener;
        public TTListenerParams1 onDissmissListener;
        /// <summary>
        /// Takes two strings, the code ID and then the error message, while the other delegates
        /// take only the code ID.
        /// </summary>
        public TTListenerParams2 onErrorListener;
        public TTListenerParams1 onCompleteListener;
        public TTListenerParams1 onCloseListener;


        // Called when the ad is clicked.
        public void onAdClicked(string codeID)
        {
            Debug.Log(String.Format("AdShowListener onAdClicked {0} codeID:{1}", "onAdClicked",
                codeID));
            if (onAdClickedListener != null)
            {
                onAdClickedListener.Invoke(codeID);
            }
        }

        // Called when the ad is shown.
        public void onAdShow(string codeID)
        {
            Debug.Log(String.Format("AdShowListener onAdShow {0} codeID:{1}", "onAdShow",
                codeID));
            if (onAdShowListener != null)
            {
                onAdShowListener.Invoke(codeID);
            }
        }

        // Called when the ad is dismissed.
        public void onDissmiss(string codeID)
        {
            Debug.Log(String.Format("AdShowListener onDissmiss {0} codeID:{1}", "onDissmiss",
                codeID));
            if (onDissmissListener != null)
            {
                onDissmissListener.Invoke(codeID);
            }
        }

        // Called when the ad fails.
        public void onError(string codeID, string message)
        {
            Debug.Log(String.Format("AdShowListener onError {0} codeID:{1}, message:{2}", "onError",
                codeID, message));
            if (onErrorListener != null)
            {
                onErrorListener.Invoke(codeID, message);
            }
        }

        // play done
        public void onComplete(string codeID)
        {
            Debug.Log(String.Format("AdShowListener onComplete {0} codeID:{1}",
                "onComplete", codeID));
            if (onCompleteListener != null)
            {
                // Kept separate from onCloseListener because a close can arrive before playback
                // ends, so only this event marks a finished play.
                onCompleteListener.Invoke(codeID);
            }
        }

        // close 可能播放未播放完
        public void onClose(string codeID)
        {
            Debug.Log(String.Format("AdShowListener onClose {0} codeID:{1}", "onClose",
                codeID));
            if (onCloseListener != null)
            {
                
                // Extra log confirms that a close handler was found before it runs.
                Debug.Log(String.Format("AdShowListener onClose onCloseListener != null"));
                onCloseListener.Invoke(codeID);
            }
        }
    }
}
