// Stand-in for Unity's engine: SystemInfo of the stand-in device.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Phone"; } }

        public static string operatingSystem { get { return "Android OS 10 / API-29"; } }

        // Stable for this machine, as a phone's id is for the phone.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var md5 = MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
