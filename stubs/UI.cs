// Stand-in for Unity, written from the calls that src/ makes: UI images, sliders and buttons,
// pointer events, and TextMeshPro text. They hold values; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    /// <summary>
    /// A default slider: its value stays within 0 and 1.
    /// </summary>
    public class Slider : Behaviour
    {
        private float sliderValue;

        public float value
        {
            get { return sliderValue; }
            set { sliderValue = Mathf.Clamp(value, 0, 1); }
        }
    }

    public class Button : Behaviour
    {
        public Image image;
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public Vector2 screenPosition;
    }

    public class PointerEventData
    {
        public Vector2 delta;
        public bool dragging;
        public RaycastResult pointerCurrentRaycast;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text;
    }
}
