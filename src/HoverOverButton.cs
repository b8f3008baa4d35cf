using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Swaps a button's sprite on pointer events: entering or pressing shows the down sprite, and
/// leaving or releasing restores the original.
/// </summary>
public class HoverOverButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public Button button;
    public Sprite original;
    public Sprite down;

    public void OnPointerDown(PointerEventData eventData)
    {
        button.image.sprite = down;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        button.image.sprite = down;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        button.image.sprite = original;
    }

    /// <summary>
    /// Releasing restores the original even while the pointer stays over the button.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        button.image.sprite = original;
    }
}
