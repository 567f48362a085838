/// <summary>
/// PlayerPrefs 中保存的键（按名字保存）
/// </summary>
public enum PlayerPrefsType
{
    AssetBundleVersion,
    LuaVersion,
}
