/*
 * Relays this object's pointer down, up, enter and exit callbacks from the EventSystem to
 * UnityEvents wired in the inspector, so UI reactions need no code of their own.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class AdvancedButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public UnityEvent onPointerClick;
    public UnityEvent onPointerDown;
    public UnityEvent onPointerUp;
    public UnityEvent onPointerEnter;
    public UnityEvent onPointerexit;

    public void OnPointerDown(PointerEventData eventData)
    {
        onPointerDown.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        onPointerUp.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        onPointerEnter.Invoke();
    }

    /// <summary>
    /// Exit raises onPointerexit; the serialized inspector wiring is stored under that exact field
    /// name.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        onPointerexit.Invoke();
    }
}
