using System;
using System.Collections.Generic;
using UnityEngine;

/*延时管理器*/
public class DelayManager : SingletonMonoBehaviour<DelayManager>
{
    /// <summary>
    /// Runs delayed callbacks: every frame Update polls each Timer in the list.
    /// </summary>
    public delegate void Callback();

    //创建一个链表集合，链表可能是最优组合，删除和插入的时候效率高	

    private LinkedList<Timer> timerList = new LinkedList<Timer>();

    //单例模式，为外界提供访问的借口

    public static DelayManager Instance
    {
        get { return SingletonMonoBehaviour<DelayManager>.Instance; }
    }


    //重置方法
    public void Reset()
    {
        // Drops every timer without invoking any callback.
        timerList.Clear();
    }

    //创建计时器类，返回计时器类
    public Timer Create(Callback func)
    {
        var timer = new Timer(func);
        // Added at the tail, so timers are polled in creation order within a frame.
        timerList.AddLast(timer);

        return timer;
    }

    public Timer Create(Callback func, bool autoRelease, bool ignoreTimeScale = false)
    {
        var timer = new Timer(func, autoRelease, ignoreTimeScale);
        timerList.AddLast(timer);

        return timer;
    }

    //删除计时器类
    public void Destroy(Timer timer)
    {
        timerList.Remove(timer);
    }


    //在Update生命周期函数，遍历链表，调用计时器类的Update方法来返回布尔值如果返回值为true
    //那么就删除链表中的元素
    public void Update()
    {
        var node = timerList.First;

        while (node != null)
        {
            // A callback may Destroy its own timer, and a removed node no longer links to the next.
            LinkedListNode<Timer> nextNode = node.Next;
			// True only for a timer that has just fired, or was run early by Destory, with
			// autoRelease set. Other timers stay listed after firing until Destroy is called.
			if (node.Value.Update())
            {
                LinkedListNode<Timer> firedNode = node;
                // Step forward before removing, because a removed node no longer links to the next
                // one.
                node = node.List != null ? node.Next : nextNode;
                try
                {
                    // The callback may already have removed this timer through Destroy, and
                    // removing a node that is not in the list throws.
                    if (timerList.Contains(firedNode.Value))
                    {
                        timerList.Remove(firedNode);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.Log(e);
                }
			}
            else
            {
                node = node.List != null ? node.Next : nextNode;
            }
        }
    }
}
