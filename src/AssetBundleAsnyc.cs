/*
 * Holds the state of one asynchronous asset load. This includes the names, the bundle and asset
 * requests with their done flags, a type label, dependency names and requests, and the resulting
 * bundle.
 */
using System.Collections.Generic;
using UnityEngine;
using AlroZa;
using XLua;

public class AssetBundleAsnyc
{
    public string bundleName;
    public string name;

    public AssetBundleCreateRequest assetBundleCreate;
    public bool assetBundleIsDone;
    public AssetBundleRequest bundleRequest; //请求
    public bool objIsDone;
    public bool IsDepend;
    public string type;  //GameObject  audio
    public List<string> dependsName = new List<string>();
    public List<AssetBundleCreateRequest> depends = new List<AssetBundleCreateRequest>();

    /// <summary>
    /// AB包资源
    /// </summary>
    public AssetBundle assetBundle;
}
