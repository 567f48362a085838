using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
/// <summary>
/// Forwards pointer events to every other UI element under the pointer, so elements stacked below
/// the top one also react.
/// </summary>
public class UITest : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    AudioSource audioSource;
    Image image;
    Sequence sequence;

    public void OnPointerClick(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerClickHandler);
        // A click is also delivered as a submit to the elements underneath that take no click.
        PassEvent(eventData, ExecuteEvents.submitHandler);

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PassEvent(eventData, ExecuteEvents.pointerUpHandler);
    }

    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
            where T : IEventSystemHandler
    {
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);
        GameObject current = data.pointerCurrentRaycast.gameObject;

        for (int i = 0; i < results.Count; i++)
        {
            // The current raycast target is skipped because the event system has already delivered
            // this event to it, and so is this object, which the event may have reached by bubbling.
            if (current != results[i].gameObject && gameObject != results[i].gameObject)
            {
                // An element that took the click gets no submit as well, so a button fires once.
                if (typeof(T) == typeof(ISubmitHandler) && ExecuteEvents.CanHandleEvent<IPointerClickHandler>(results[i].gameObject))
                    continue;
                ExecuteEvents.Execute(results[i].gameObject, data, function);
            }
        }
    }
}
