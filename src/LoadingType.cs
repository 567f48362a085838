/// <summary>
/// 加载界面的类型（AsyncLoad.Show 按类型显示提示）
/// </summary>
public enum LoadingType
{
    Type_Error,
    Type_LocalDownload,
    Type_WebDownload,
    Type_Unzip,
    Type_Repair,
}
