// Stands in for xLua's generated initializer: each new LuaEnv gets the generated wraps in src/XLua/CSObjectWrap.
namespace XLua
{
    public partial class LuaEnv
    {
        partial void RegisterWraps()
        {
            translator.DelayWrapLoader(typeof(PayManager), CSObjectWrap.PayManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(Purchaser), CSObjectWrap.PurchaserWrap.__Register);
            translator.DelayWrapLoader(typeof(DragonBones.UnityFactory), CSObjectWrap.DragonBonesUnityFactoryWrap.__Register);
        }
    }
}
