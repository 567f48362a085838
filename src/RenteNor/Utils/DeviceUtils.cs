using UnityEngine;

namespace RenteNor.Utils
{
    /// <summary>
    /// 设备标识
    /// </summary>
    public class DeviceUtils
    {
        public static string getDeviceUDID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// IDFA 只在 iOS 上有，本游戏是安卓包（DeviceInfo.Device 为 android），为空
        /// </summary>
        public static string getDeviceIdfa()
        {
            return string.Empty;
        }
    }
}
