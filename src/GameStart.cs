/*
 * Unity calls Start once, and it hands control to AppConfigManager.InitConfig.
 */
using AlroZa;
using UnityEngine;

/// <summary>
/// 场景中的启动组件：读取配置，开始启动流程
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        Singleton<AppConfigManager>.Instance.InitConfig();
    }
}
