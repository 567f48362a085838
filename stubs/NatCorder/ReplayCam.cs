// Stand-in for NatCorder's ReplayCam example (screen recording, preview, share): keeps the recording state only.
using UnityEngine;

namespace NatCorder.Examples
{
    public class ReplayCam : MonoBehaviour
    {
        public bool isRecording { get; private set; }
        public bool isPreviewing { get; private set; }
        public string videoPath { get; private set; }
        public string sharedPath { get; private set; }

        public void StartRecording()
        {
            if (isRecording)
            {
                return;
            }
            isRecording = true;
            isPreviewing = false;
            videoPath = null;
        }

        public void StopRecording()
        {
            if (!isRecording)
            {
                return;
            }
            isRecording = false;
            // No video is captured or written, so this path names a file that this stub never
            // creates.
            videoPath = Application.persistentDataPath + "/recording_" + System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff") + ".mp4";
        }

        public void ChangePreview()
        {
            isPreviewing = videoPath != null && !isPreviewing;
        }

        public void OnDeletVideo()
        {
            videoPath = null;
            isPreviewing = false;
        }

        public void OnShare()
        {
            sharedPath = videoPath;
        }
    }
}
