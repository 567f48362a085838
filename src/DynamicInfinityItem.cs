/*
 * A list cell driven from Lua. Both delegates receive the owning Lua table and the cell, and
 * setting DRect shows or hides the GameObject.
 */
using UnityEngine;
using XLua;

/// <summary>
/// 无限列表的单元：DRect 赋值即显示，置空即隐藏（回收到池中）
/// </summary>
public class DynamicInfinityItem : MonoBehaviour
{
    public delegate void OnSelect(LuaTable self, DynamicInfinityItem item);
    public delegate void OnUpdataData(LuaTable self, DynamicInfinityItem item);

    public OnSelect OnSelectHandler;
    public OnUpdataData OnUpdataDataHandler;

    /// <summary>
    /// Lua 填入的数据
    /// </summary>
    public object mData;

    private DynamicRect mDRect;
    public DynamicRect DRect
    {
        get { return mDRect; }
        set
        {
            mDRect = value;
            // Null deactivates the GameObject, which also stops its Update and coroutines.
            gameObject.SetActive(value != null);
        }
    }
}
