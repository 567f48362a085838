using AlroZa;
using UnityEngine;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class GameLog
{
    /// <summary>
    /// Copied from Constant.User_Landarex once, at class initialization.
    /// </summary>
    static string userName = Constant.User_Landarex;

    

    public GameLog() { }

    /// <summary>
    /// Prints only when GameIsDebug is set. A null user prints without a user, the user "landarex"
    /// prints with it, and any other user prints nothing.
    /// </summary>
    public static void Log(string content, string classType,string user = null)
    {
        if (Constant.GameIsDebug)
        {
            if (userName == user)
            {
                Debug.Log(string.Format("User={0},Class={1},content={2}", user, classType, content));
            }
            if (user == null)
            {
                Debug.Log(string.Format("Class={0},content={1}", classType, content));
            }
        }
    }

    /// <summary>
    /// Unlike Log, this ignores GameIsDebug; the same user filter applies.
    /// </summary>
    public static void LogError(string content, string classType, string user = null)
    {
        if (userName == user)
        {
            Debug.LogError(string.Format("User={0},Class={1},content={2}", user, classType, content));
        }
        if (user == null)
        {
            Debug.LogError(string.Format("Class={0},content={1}", classType, content));
        }
    }
}
