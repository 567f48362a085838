/*
 * Loads a fixed main bundle with its dependencies from the Android folder in streaming assets. It
 * reads the manifest bundle and logs whether the bundle and manifest loaded. It then lists and
 * opens every dependency of the main bundle before the main bundle itself.
 */
using UnityEngine;
using System;

public class LoadAssetsBundle : MonoBehaviour {

    /// <summary>
    /// 加载资源手动依赖项
    /// </summary>
    public static void LoadAssetsBundles() {

        DateTime timeStart = DateTime.Now;

        

        AssetBundle manifestBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/Android/Android");

        Debug.Log(manifestBundle == null);

        if (manifestBundle != null) {

            AssetBundleManifest manifest = (AssetBundleManifest)manifestBundle.LoadAsset("AssetBundleManifest");

            Debug.Log(manifest == null);

            //--先加载依赖项           
            //根据对象获取其他有依赖关系的文件名称
            string[] dependencies = manifest.GetAllDependencies("cube.data");
            Debug.Log(dependencies.Length);

            foreach (string item in dependencies)
            {
                Debug.Log("depends " + item);
            }

            //--先加载被依赖项
            AssetBundle[] dependencyBundles = new AssetBundle[dependencies.Length];
            for (int i = 0; i < dependencies.Length; i++)
            {
                // Dependency names from the manifest are relative to the Android folder, so they
                // are appended to it directly.
                dependencyBundles[i] = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/Android/" + dependencies[i]);
            }

            DateTime timeEnd = DateTime.Now;


            var mainBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/Android/cube.data");

            //--用完卸载，下次调用可以再次加载
            mainBundle.Unload(false);
            // The dependencies and the manifest bundle are unloaded with false after the main
            // bundle, so a later call can load them all again.
            for (int i = 0; i < dependencyBundles.Length; i++)
            {
                dependencyBundles[i].Unload(false);
            }
            manifestBundle.Unload(false);
        }

    }
}
