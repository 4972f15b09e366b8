// Stand-in for Unity's UI: UnityEvent, Text, Image, Button, Toggle, ScrollRect, and the event system's pointer and drag handlers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        /// <summary>
        /// Unity's UnityEvent also has RemoveListener and RemoveAllListeners; this stub has
        /// neither, so a listener stays for as long as the event exists.
        /// </summary>
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { calls.ToList().ForEach(c => c()); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { calls.ToList().ForEach(c => c(arg0)); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;

        internal override string Shown() { return "\"" + text + "\"" + (color.a < 1 ? string.Format(" alpha={0:0.##}", color.a) : ""); }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float fill = 1f;

        /// <summary>Kept within 0 to 1, as Unity's.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

        internal override string Shown()
        {
            return string.Format("fill={0:0.##} color=({1:0.#}, {2:0.#}, {3:0.#}){4}", fillAmount, color.r, color.g, color.b, sprite ? " sprite=" + sprite.name : "");
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        internal override string Shown() { return interactable ? null : "not interactable"; }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override string Shown() { return (on ? "on" : "off") + (interactable ? "" : " not interactable"); }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;

        internal override string Shown() { return content ? "content=" + content.name : null; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position;
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>The UI object under the pointer, set by the command reader's hover.</summary>
        internal static GameObject hovered;

        public static EventSystem current { get { return Engine.Live.OfType<EventSystem>().LastOrDefault(e => !e.destroyed && e.isActiveAndEnabled); } }

        public bool IsPointerOverGameObject() { return hovered && hovered.activeInHierarchy; }
    }
}
