-- 入口：资源包初始化，有补丁则逐个更新，完成后进入游戏
local AssetBundleManager = CS.AlroZa.AssetBundleManager

local Main = {}

function Main:OnBundlesReady()
    if CS.Constant.assetNeedUpdate then
        AssetBundleManager.Instance:CheckUpdate()
    else
        CS.AsyncLoad.Instance:AsyncLoadEnd()
        CS.UnityEngine.Debug.Log("Game started: AssetBundle " .. CS.Constant.AssetBundleVersion .. ", Lua " .. CS.Constant.LuaVersion)
    end
end

AssetBundleManager.Instance:Init(Main, Main.OnBundlesReady)
