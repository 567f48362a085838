using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Forwards Unity's per-frame update and the app pause and focus callbacks to delegates that other
/// code sets.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class UpdateManager : SingletonMonoBehaviour<UpdateManager>
{
    public System.Action update;

    public System.Action<bool> onApplicationPauseHandler;

    public System.Action<bool> onApplicationFocusHandler;

    List<System.Action<bool>> ApplicationFocusHandler = new List<System.Action<bool>>();
    List<System.Action<bool>> ApplicationPauseHandler = new List<System.Action<bool>>();

    /// <summary>
    /// The list stops a handler from being added twice. Adding directly to the public delegate
    /// skips this check.
    /// </summary>
    public void SetApplicationPause(System.Action<bool> value)
    {
        if (!ApplicationPauseHandler.Contains(value))
        {
            ApplicationPauseHandler.Add(value);
            onApplicationPauseHandler += value;
        }

    }
    public void SetApplicationFocus(System.Action<bool> value)
    {
        if (!ApplicationFocusHandler.Contains(value))
        {
            ApplicationFocusHandler.Add(value);
            onApplicationFocusHandler += value;
        }
    }

    public void IEnumeratorHandler(IEnumerator action)
    {
        StartCoroutine(action);
    }
    void Update()
    {
        if (update != null)
        {
            update();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (onApplicationPauseHandler != null)
        {
            onApplicationPauseHandler(pause);
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (onApplicationFocusHandler != null)
        {
            onApplicationFocusHandler(focus);
        }
    }

    
    /// <summary>
    /// Clears only the pause and focus handlers. The per-frame update delegate is kept.
    /// </summary>
    public void ClearHandler()
    {
        ApplicationFocusHandler.Clear();
        ApplicationPauseHandler.Clear();
        onApplicationPauseHandler = null;
        onApplicationFocusHandler = null;
    }
}
