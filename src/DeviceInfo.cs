/*
 * Collects device identity once into a lazily created singleton and builds a fresh dictionary of
 * base request parameters. The dictionary pairs that identity with the saved player token, the
 * Constant.F value and the app version.
 */
using System.Collections.Generic;
using UnityEngine;


public class DeviceInfo
{
    public string Device;
    public string DeviceType;
    public string DeviceVersion;
    public string DeviceUDID;
    public string DeviceIdfa;

    private static DeviceInfo _instance;

    private DeviceInfo()
    {
    }

    public static DeviceInfo Instance
    {
        get
        {
            // Created on the first read. Device is fixed to "android", and the IDs come from
            // DeviceUtils once and are not refreshed.
            if (_instance == null)
            {
                _instance = new DeviceInfo();
                _instance.Device = "android";
                _instance.DeviceType = SystemInfo.deviceModel;
                _instance.DeviceVersion = SystemInfo.operatingSystem;
                _instance.DeviceIdfa = RenteNor.Utils.DeviceUtils.getDeviceIdfa();
                _instance.DeviceUDID = RenteNor.Utils.DeviceUtils.getDeviceUDID();
            }
            return _instance;
        }
    }


    public Dictionary<string, string> GetBaseParameters()
    {
        // A new dictionary on each call. The timestamp is Time.time, seconds since the game
        // started rather than wall-clock time, and F is null if it was never set.
        return new Dictionary<string, string>
        {
            {"PlayerToken" , GetPlayerToken()},
            {"timestamp" , Time.time.ToString()},
            {"F" , Constant.F},
            {"Device" , Device},
            {"DeviceType" , DeviceType},
            {"DeviceVersion" , DeviceVersion},
            {"DeviceUDID" , DeviceUDID},
            {"DeviceIdfa" , DeviceIdfa},
            {"Appversion" , Application.version}
        };
    }

    // 获取玩家的token信息
    private string GetPlayerToken()
    {
        // NormalToken takes priority over VisitorToken. With neither saved, GetString gives an
        // empty string and "FirstIn" is returned.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("NormalToken")))
        {
            return PlayerPrefs.GetString("NormalToken");
        }
        else if (!string.IsNullOrEmpty(PlayerPrefs.GetString("VisitorToken")))
        {
            return PlayerPrefs.GetString("VisitorToken");
        }
        else
        {
            return "FirstIn";
        }

    }

}
