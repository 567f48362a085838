/*
 * Passes the pointer down, up and click events this object receives on to a target set by
 * SetClickObj, but only when a UI raycast at the pointer hits that target. With isInSameCanvas the
 * hit object itself gets the event; otherwise its parent does. Once a click (same canvas) or an up
 * (other canvas) has been passed, isPassClick latches true, and later clicks and ups are no longer
 * passed; downs still are. Nothing is passed while canClickPass is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickPass : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{

    /// <summary>
    /// Set by PassEvent when the target was hit; cleared just before the event that decides
    /// isPassClick.
    /// </summary>
    bool isPassSuccess;
    public bool isPassClick = false;
    public bool isInSameCanvas = true;
    GameObject passObj;
    public bool canClickPass = false;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!canClickPass || isPassClick)
            return;
        if (isInSameCanvas)
            isPassSuccess = false;
        PassEvent<IPointerClickHandler>(eventData, ExecuteEvents.pointerClickHandler);
        if (isInSameCanvas && isPassSuccess)
            isPassClick = true;

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!canClickPass)
            return;
        PassEvent<IPointerDownHandler>(eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!canClickPass || isPassClick)
            return;
        if (!isInSameCanvas)
            isPassSuccess = false;
        PassEvent<IPointerUpHandler>(eventData, ExecuteEvents.pointerUpHandler);
        if (!isInSameCanvas && isPassSuccess)
            isPassClick = true;
    }

    /// <summary>
    /// The raycast covers every UI object under the pointer, and the target receives the event once
    /// for each result that is the target.
    /// </summary>
    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
        where T : IEventSystemHandler
    {
        List<RaycastResult> results = new List<RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(data, results);
        for (int i = 0; i < results.Count; i++)
        {
            if (passObj == results[i].gameObject)
            {
                if (isInSameCanvas)
                {
                    
                    ExecuteEvents.Execute(results[i].gameObject, data, function);
                    isPassSuccess = true;
                }
                else
                {
                    ExecuteEvents.Execute(results[i].gameObject.transform.parent.gameObject, data, function);
                    isPassSuccess = true;
                }
            }
        }
    }

    public void SetClickObj(GameObject obj)
    {
        passObj = obj;
    }
}
