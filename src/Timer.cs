using UnityEngine;

//延时管理器的计时器类
public class Timer
{
    private DelayManager.Callback func;
    private bool autoRelease = false;
    public bool IsDestory;
    private bool ignoreTimeScale;
    /// <summary>
    /// float.MaxValue means not scheduled. Update never fires until Start is called.
    /// </summary>
    private float time = float.MaxValue;

    public Timer(DelayManager.Callback _func)
    {
        func = _func;
        autoRelease = false;
    }

    public Timer(DelayManager.Callback _func, bool autoRelease, bool ignoreTimeScale = false)
    {
        func = _func;
        this.autoRelease = autoRelease;
        this.ignoreTimeScale = ignoreTimeScale;
    }

    /// <summary>
    /// 计时器开始计时的方法，同时参数把当前时间加上传过来的时间算出结果为触发时间
    /// </summary>
    /// <param name="_time"></param>
    public void Start(float _time)
    {
        float curtime = ignoreTimeScale ? Time.unscaledTime : Time.time;
        // E.g. Start(2) at time 10 fires on the first poll at or after 12. Calling Start again
        // reschedules.
        time = curtime + _time;
    }

    /// <summary>
    /// 计时器结束的方法
    /// </summary>
    public void Stop()
    {
        time = float.MaxValue;
    }


    /// <summary>
    /// 计时器结束并且执行方法的方法
    /// </summary>
    public void Destory()
    {
        // IsDestory is set only when Update fires, so after that this does nothing.
        if (IsDestory) return;
        // Runs the callback at once. DelayManager drops the timer when its time comes.
        autoRelease = true;
        if (func != null)
        {
            func();
            func = null;
        }
    }

    //Update生命周期,让我的当前时间和我的触发时间相比较，如果当前时间大于触发时间则执行委托
    //返回一个布尔值
    public bool Update()
    {
        float curtime = ignoreTimeScale ? Time.unscaledTime : Time.time;

        if (curtime >= time)
        {
            // The callback runs at most once; func is cleared after it, so a later Start never
            // fires it again.
            time = float.MaxValue;

            if (func != null)
            {
                IsDestory = true;
                func();
                func = null;

                //返回autoRelease，由DelayManager据此决定是否从链表中移除该计时器
                return autoRelease;
            }
            // Already run (early by Destory, which sets autoRelease, or by an earlier fire).
            return autoRelease;
        }

        // Not yet due.
        return false;
    }
}
