/*
 * Downloads a URL with WWW in a coroutine and passes the finished request to an optional callback.
 * Progress goes to AsyncLoad from an UpdateManager per-frame hook, which removes itself once the
 * request is done. The www field is overwritten on each call, so the hook tracks the most recent
 * download.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AlroZa;

namespace AlroZa
{
    public class IEnumeratorManager : SingletonMonoBehaviour<IEnumeratorManager>
    {

        private WWW www;

        public void LoadFile(string url, AsyncHandler call = null)
        {
            StartCoroutine(LoadFileHandler(url,call));
        }

        IEnumerator LoadFileHandler(string url, AsyncHandler call)
        {
            WWW request = www = new WWW(url);
            SingletonMonoBehaviour<UpdateManager>.Instance.update += UpdateProgress;
            yield return request;
            if (call != null)
            {
                call(request);
            }
        }


        private void UpdateProgress() {
            if (!www.isDone)
            {
                AsyncLoad.Instance.ValueChange(www.progress);
            }
            else {
                SingletonMonoBehaviour<UpdateManager>.Instance.update -= UpdateProgress;
            }
        }

        public delegate void AsyncHandler(WWW www);

    }




}
