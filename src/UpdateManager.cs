/*
 * Relays Unity's per-frame Update and its pause and focus callbacks to delegates set from outside,
 * and runs coroutines that are handed to it on this MonoBehaviour. Pause and focus handlers added
 * through the Set methods are kept in lists so each is added only once. ClearHandler empties both
 * lists and both delegates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class UpdateManager : SingletonMonoBehaviour<UpdateManager>
{
    public System.Action update;

    public System.Action<bool> onApplicationPauseHandler;

    public System.Action<bool> onApplicationFocusHandler;

    /// <summary>
    /// List.Contains compares delegates by target and method, so registering the same method on the
    /// same object again is ignored. Delegates added straight to the public fields skip this check.
    /// </summary>
    List<System.Action<bool>> applicationFocusHandlers = new List<System.Action<bool>>();
    List<System.Action<bool>> applicationPauseHandlers = new List<System.Action<bool>>();

    public void SetApplicationPause(System.Action<bool> value)
    {
        if (!applicationPauseHandlers.Contains(value))
        {
            applicationPauseHandlers.Add(value);
            onApplicationPauseHandler += value;
        }

    }
    public void SetApplicationFocus(System.Action<bool> value)
    {
        if (!applicationFocusHandlers.Contains(value))
        {
            applicationFocusHandlers.Add(value);
            onApplicationFocusHandler += value;
        }
    }

    public void IEnumeratorHandler(IEnumerator action)
    {
        // The coroutine is tied to this object and stops if the object is disabled or destroyed.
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
    /// Leaves update untouched, so per-frame callbacks go on running.
    /// </summary>
    public void ClearHandler()
    {
        applicationFocusHandlers.Clear();
        applicationPauseHandlers.Clear();
        onApplicationPauseHandler = null;
        onApplicationFocusHandler = null;
    }
}
