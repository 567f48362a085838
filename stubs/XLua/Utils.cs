// Stands in for xLua's Utils: the registration calls the generated wraps make for their type.
using System;
using XLua.LuaDLL;

namespace XLua
{
    public static class Utils
    {
        public const int METHOD_IDX = 1, GETTER_IDX = 2, SETTER_IDX = 3, CLS_GETTER_IDX = 4, CLS_SETTER_IDX = 5;
        internal const int CREATOR_IDX = 6;

        // The counts are only size hints in xLua; the registrations themselves are what count here.
        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int metaCount, int methodCount, int getterCount, int setterCount)
        {
            translator.Register(L, type, 0, null, null);
        }

        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, lua_CSFunction csIndexer,
            lua_CSFunction csNewIndexer, Type baseType, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
        }

        public static void BeginClassRegister(Type type, IntPtr L, lua_CSFunction creator, int classFieldCount, int staticGetterCount, int staticSetterCount)
        {
            ObjectTranslatorPool.Instance.Find(L).Register(L, type, CREATOR_IDX, null, creator);
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, lua_CSFunction func)
        {
            ObjectTranslatorPool.Instance.Find(L).Register(L, null, idx, name, func);
        }
    }
}
