/*
 * Sets up SDK-side services at startup and exposes the screen-recording controls of the scene's
 * ReplayCam to Lua. Init turns on the Reporter object only in debug builds, then initialises data
 * tracking. The static helper forwards each call to the singleton's replayCam, so replayCam must
 * be assigned before Lua calls any of them.
 */
using LitJson;
using UnityEngine;
using XLua;
using NatCorder;
using NatCorder.Examples;

namespace AlroZa {
    public class SDKManager : SingletonMonoBehaviour<SDKManager> {
        public ReplayCam replayCam;
        public void Init () {

            if (Constant.GameIsDebug) {
                Reporter.gameObject.SetActive (true);
            }

            DataTrackingManager.Instance.InitAppConfig ();
        }

        public GameObject Reporter;

    }

    [LuaCallCSharp]
    public static class SDKManagerHelper {
        public static void StartRecording () {
            SDKManager.Instance.replayCam.StartRecording ();
        }
        public static void StopRecording () {
            SDKManager.Instance.replayCam.StopRecording ();
        }
        public static void ChangePreview () {
            SDKManager.Instance.replayCam.ChangePreview ();
        }
        public static void OnDeletVideo () {
            SDKManager.Instance.replayCam.OnDeletVideo ();
        }
        public static void OnShare () {
            SDKManager.Instance.replayCam.OnShare ();
        }

    }
}
