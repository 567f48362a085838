/*
 * Measures frame rate over fixed real-time windows and draws it as a colour-coded box at the left
 * middle of the screen.
 */
using UnityEngine;

namespace AlroZa {
    public class ShowFps : MonoBehaviour {

        /// <summary>
        /// Static so other code can read the latest figure; it only changes when a measurement
        /// window closes.
        /// </summary>
        public static float f_Fps;
        public float f_UpdateInterval = 0.5F;
        private float f_LastInterval;
        private int i_Frames = 0;

        void OnGUI () {
            // Above 50 shows green, above 30 up to 50 shows yellow, and 30 or less shows red.
            if (f_Fps > 50) {
                GUI.color = Color.green;
            } else if (f_Fps > 30) {
                GUI.color = Color.yellow;
            } else {
                GUI.color = Color.red;
            }

            GUI.Box (new Rect (10, Screen.height / 2, 100, 30), "FPS:" + f_Fps.ToString ("f2"));
        }

        void Update () {
            FPS ();
        }

        void FPS () {
            ++i_Frames;
            if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval) {
                // Example: 30 frames counted over 0.52 s of real time gives about 57.7, which is
                // shown in green.
                f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
                i_Frames = 0;
                f_LastInterval = Time.realtimeSinceStartup;
            }
        }
    }
}
