using UnityEngine;
using System;

/// <summary>
/// Standalone test of loading dependencies by hand from a fixed Android folder under
/// StreamingAssets.
/// </summary>
public class LoadAssetsBundle : MonoBehaviour {

    /// <summary>
    /// 加载资源手动依赖项
    /// </summary>
    public static void LoadAssetsBundles() {

        DateTime timeStart = DateTime.Now;

        

        AssetBundle ab1 = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/Android/Android");

        Debug.Log(ab1 == null);

        if (ab1 != null) {

            AssetBundleManifest manifest2 = (AssetBundleManifest)ab1.LoadAsset("AssetBundleManifest");

            Debug.Log(manifest2 == null);

            //--先加载依赖项           
            //根据对象获取其他有依赖关系的文件名称
            string[] strs = manifest2.GetAllDependencies("cube.data");
            Debug.Log(strs.Length);

            foreach (string item in strs)
            {
                Debug.Log("depends " + item);
            }

            //--先加载被依赖项
            AssetBundle[] abs = new AssetBundle[strs.Length];
            for (int i = 0; i < strs.Length; i++)
            {
                abs[i] = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/Android/" + strs[i]);
            }

            DateTime timeEnd = DateTime.Now;


            var resab = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/Android/cube.data");

            //--用完卸载，下次调用可以再次加载
            resab.Unload(false);
            for (int i = 0; i < abs.Length; i++)
            {
                abs[i].Unload(false);
            }
            ab1.Unload(false);
        }

    }
}
