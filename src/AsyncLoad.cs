/*
 * Drives a loading screen: Show picks a tip text from the LoadingType, records the expected step
 * count and resets the bar, ValueChange moves the bar either by counting steps or by taking a
 * fraction, and Hide or AsyncLoadEnd close it. The loadStart flag, set by Show and cleared by
 * Hide, makes a second Hide do nothing until the screen is shown again. Start publishes the
 * component as the static Instance and wires the repair flow: the repair button opens a confirm
 * window, whose confirm button closes it and calls CommonUtils.GameRepairHandler.
 */
using System;
using AlroZa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class AsyncLoad : MonoBehaviour
{
    #region 资源加载部分
    [SerializeField]
    public GameObject loadScene;
    [SerializeField]
    public Slider loadPress;
    [SerializeField]
    public Text textPress;
    [SerializeField]
    public Text textTips;
    [SerializeField]
    public bool loadState = false;
    [SerializeField]
    public Button RepairBtn;

    [SerializeField]
    public Button ConfirmBtn;

    [SerializeField]
    public Button CloseBtn;

    [SerializeField]
    public GameObject ConfirmWindow;

    public static AsyncLoad Instance;
    private float press;
    /// <summary>
    /// Expected number of steps, taken from Show's Count; ValueChange() divides the step count by
    /// it.
    /// </summary>
    private float total;
    /// <summary>
    /// Steps counted since the last Show.
    /// </summary>
    private float increment;
    private bool loadStart = true;

    public void Start()
    {
        Instance = this;
        //监听到修复资源
        RepairBtn.onClick.AddListener(() =>
        {
            ConfirmWindow.gameObject.SetActive(true);
        });
        // The confirm and close listeners are added here once; each further call to
        // InitConfirmWindow would add another copy.
        InitConfirmWindow();
    }
    /// <summary>
    /// 初始化弹窗
    /// </summary>
    private void InitConfirmWindow()
    {
        ConfirmBtn.onClick.AddListener(() =>
        {
            ConfirmWindow.gameObject.SetActive(false);
            CommonUtils.GameRepairHandler();

        });
       CloseBtn.onClick.AddListener(() =>
       {
           ConfirmWindow.gameObject.SetActive(false);
       });
    }
    public void AsyncLoadStart(LoadingType type, int Count = 0)
    {

        loadState = true;
        Show(type, Count);
    }

    /// <summary>
    /// 异步加载结束
    /// </summary>
    public void AsyncLoadEnd()
    {
        // Both conditions must hold, otherwise the call does nothing.
        if (loadState == false && loadStart)
        {
            Hide();
        }
    }
    /// <summary>
    /// 显示资源加载界面
    /// </summary>
    /// <param name="type"></param>
    public void Show(LoadingType type, int Count)
    {
        switch (type)
        {
            case LoadingType.Type_Error:
                textTips.text = "更新失败，请重启应用";
                break;
            case LoadingType.Type_LocalDownload:
                textTips.text = "本地资源加载中，此操作不消耗流量";
                break;
            case LoadingType.Type_WebDownload:
                textTips.text = "资源更新中，此操作消耗流量";
                break;
            case LoadingType.Type_Unzip:
                textTips.text = "资源解压中，此操作不消耗流量";
                break;
            case LoadingType.Type_Repair:
                textTips.text = "游戏修复中，此操作不消耗流量";
                break;
        }
        GameLog.Log("AsyncLoad====Show", "AsyncLoad", Constant.User_Landarex);
        total = Count;
        loadScene.SetActive(true);
        loadPress.gameObject.SetActive(true);
        // Reset on every Show, so progress and the Hide guard start fresh.
        loadPress.value = 0;
        textPress.text = string.Empty;
        press = 0;
        increment = 0;
        loadStart = true;
    }
    /// <summary>
    /// 隐藏资源加载界面
    /// </summary>
    public void Hide()
    {
        if (loadStart)
        {
            loadStart = false;
            GameLog.Log("AsyncLoad====Hide", "AsyncLoad", Constant.User_Landarex);
            loadScene.SetActive(false);
        }
    }
    /// <summary>
    /// 进度条改变事件
    /// </summary>
    public void ValueChange()
    {
        increment += 1;
        // With Count 40, the tenth call gives 10 / 40 = 0.25 and the text "25.0%". With Count 0
        // the division gives infinity, which Clamp01 turns into 1.
        press = increment / total;
        press = Mathf.Clamp01(press);
        loadPress.value = press;
        textPress.text = (press * 100).ToString("#0.0") + "%";
    }
    /// <summary>
    /// 进度条改变事件
    /// </summary>
    public void ValueChange(float press)
    {
        // The parameter hides the field, so the stored press value and the step counter stay as
        // they were.
        press = Mathf.Clamp01(press);
        loadPress.value = press;
        textPress.text = (press * 100).ToString("#0.0") + "%";
    }

    /// <summary>
    /// 修复进度条展示
    /// </summary>
    /// <param name="action"></param>
    public void ShowHandler(Action action)
    {
        // With Count 0, any ValueChange() call fills the bar at once, while the fraction overload
        // works as usual. A null action is skipped.
        Show(LoadingType.Type_Repair, 0);
        action?.Invoke();
        
    }

    #endregion


}
