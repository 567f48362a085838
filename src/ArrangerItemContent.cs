/*
 * Forwards Unity's visibility callbacks for this object's renderer to Lua functions, passing back
 * the Lua table given to Init.
 */
using UnityEngine;
using XLua;

[LuaCallCSharp]
public class ArrangerItemContent : MonoBehaviour
{
    LuaFunction OnBecameVisibleHandler;
    LuaFunction OnBecameInvisibleHandler;
    LuaTable Self;

    public ArrangerItemContent()
    {
    }

    /// <summary>
    /// Until Init runs, both handlers are null and the callbacks below only log.
    /// </summary>
    public void Init(LuaTable Self, LuaFunction OnBecameVisibleHandler, LuaFunction OnBecameInvisibleHandler)
    {
        this.Self = Self;
        this.OnBecameVisibleHandler = OnBecameVisibleHandler;
        this.OnBecameInvisibleHandler = OnBecameInvisibleHandler;
    }
    void OnBecameVisible()
    {
        if (OnBecameVisibleHandler != null)
        {
            OnBecameVisibleHandler.Call(Self);
        }
		Debug.Log("OnBecameVisible");
    }

    void OnBecameInvisible()
    {

        if (OnBecameInvisibleHandler != null)
        {
            OnBecameInvisibleHandler.Call(Self);
        }
		Debug.Log("OnBecameInvisible");

	}
}
