// Stands in for xLua's LuaDLL (the Lua C API calls the generated wraps make), its attributes and LuaTypes, over KeraLua.
using System;

namespace XLua
{
    public enum LuaTypes { LUA_TBOOLEAN = 1, LUA_TNUMBER = 3, LUA_TSTRING = 4 }

    public enum GenFlag { No = 0 }

    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No) { }
    }

    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);

    public static class Lua
    {
        static KeraLua.Lua S(IntPtr L)
        {
            return KeraLua.Lua.FromIntPtr(L);
        }

        public static int lua_gettop(IntPtr L) { return S(L).GetTop(); }
        public static LuaTypes lua_type(IntPtr L, int idx) { return (LuaTypes)(int)S(L).Type(idx); }
        public static bool lua_isnil(IntPtr L, int idx) { return S(L).IsNil(idx); }
        public static string lua_tostring(IntPtr L, int idx) { return S(L).ToString(idx, false); }
        public static double lua_tonumber(IntPtr L, int idx) { return S(L).ToNumber(idx); }
        public static bool lua_toboolean(IntPtr L, int idx) { return S(L).ToBoolean(idx); }
        public static int xlua_tointeger(IntPtr L, int idx) { return (int)S(L).ToInteger(idx); }
        public static void lua_pushstring(IntPtr L, string str) { S(L).PushString(str); }

        // A real lua_error would long-jump over the managed frames, which .NET does not allow on Linux: the error goes
        // back as a marked result, and the Lua closure around every C# function raises it (see ObjectTranslator).
        public static int luaL_error(IntPtr L, string message)
        {
            return ObjectTranslator.ReturnError(L, message);
        }

        // require("pb"): no served package has the protobuf library, so the module opens empty.
        public static int LoadProtobuf(IntPtr L)
        {
            S(L).NewTable();
            return 1;
        }
    }
}
