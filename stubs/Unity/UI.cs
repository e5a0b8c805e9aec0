// Stand-in for Unity UI (UnityEngine.UI, .EventSystems, .Events, TMPro): controls with their events and pointer dispatch from the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);
        public void Invoke() { foreach (UnityAction a in _listeners.ToList()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in _listeners.ToList()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1>
    {
        List<UnityAction<T0, T1>> _listeners = new List<UnityAction<T0, T1>>();
        public void AddListener(UnityAction<T0, T1> call) => _listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => _listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in _listeners.ToList()) a(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class BaseEventData { }

    /// <summary>
    /// Carries only a position and the dragged object; Unity's PointerEventData also holds the
    /// pressed button, press and hover targets and more, so handlers here can't tell which mouse
    /// button was used.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    // Delivers the host's pointer input the way Unity's EventSystem and mouse messages would.
    static class PointerInput
    {
        static readonly HashSet<GameObject> _hovered = new HashSet<GameObject>();

        static T[] Handlers<T>(GameObject go) where T : class
            => go == null || !go.activeInHierarchy ? new T[0] : go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();

        static GameObject HandlerObject<T>(GameObject go) where T : class
        {
            for (Transform t = go?.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Length > 0) return t.gameObject;
            return null;
        }

        // Unity's EventSystem logs a handler's exception and goes on.
        static void Safe(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>
        /// Only objects with a Collider2D get OnMouse messages here; Unity also sends them to
        /// objects with a 3D Collider, and it picks the object by a raycast from the camera rather
        /// than taking it as given.
        /// </summary>
        static void Mouse(GameObject go, string message)
        {
            if (go.activeInHierarchy && go.GetComponent<Collider2D>() != null)
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) World.Send(b, message);
        }

        // Screen position of the object: the camera's mapping for world objects, the transform's position for UI.
        static Vector2 Aim(GameObject go)
        {
            if (go.transform is RectTransform) return go.transform.position;
            Collider2D col = go.GetComponent<Collider2D>();
            Camera cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(col != null ? col.bounds.center : go.transform.position) : go.transform.position;
        }

        static PointerEventData Data(GameObject go)
        {
            Vector2 pos = Aim(go);
            UnityHost.MousePosition = pos;
            return new PointerEventData { position = pos };
        }

        internal static void Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            PointerEventData data = Data(go);
            GameObject down = HandlerObject<IPointerDownHandler>(go);
            foreach (var h in Handlers<IPointerDownHandler>(down)) Safe(() => h.OnPointerDown(data));
            Mouse(go, "OnMouseDown");
            GameObject press = HandlerObject<IPointerClickHandler>(go);
            foreach (var h in Handlers<IPointerUpHandler>(HandlerObject<IPointerUpHandler>(go))) Safe(() => h.OnPointerUp(data));
            Mouse(go, "OnMouseUp");
            foreach (var h in Handlers<IPointerClickHandler>(press)) Safe(() => h.OnPointerClick(data));
            Mouse(go, "OnMouseUpAsButton");
        }

        internal static void Enter(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            PointerEventData data = Data(go);
            for (Transform t = go.transform; t != null; t = t.parent)
                if (_hovered.Add(t.gameObject))
                    foreach (var h in Handlers<IPointerEnterHandler>(t.gameObject)) Safe(() => h.OnPointerEnter(data));
            World.Hovered = go;
            Mouse(go, "OnMouseEnter");
        }

        internal static void Exit(GameObject go)
        {
            if (go == null) return;
            var data = new PointerEventData { position = Input.mousePosition };
            for (Transform t = go.transform; t != null; t = t.parent)
                if (_hovered.Remove(t.gameObject))
                    foreach (var h in Handlers<IPointerExitHandler>(t.gameObject)) Safe(() => h.OnPointerExit(data));
            if (World.Hovered == go) World.Hovered = null;
            Mouse(go, "OnMouseExit");
        }

        /// <summary>
        /// A drag here sends no OnPointerDown or OnPointerUp, needs no drag threshold and calls
        /// OnDrag just once; in Unity the press and release around a drag send both, and OnDrag
        /// fires on each frame the pointer moves.
        /// </summary>
        internal static void Drag(GameObject from, GameObject to)
        {
            if (from == null || !from.activeInHierarchy) return;
            PointerEventData data = Data(from);
            GameObject dragged = HandlerObject<IDragHandler>(from);
            data.pointerDrag = dragged;
            foreach (var h in Handlers<IBeginDragHandler>(dragged)) Safe(() => h.OnBeginDrag(data));
            if (to != null)
            {
                Vector2 end = Aim(to);
                data.position = end;
                UnityHost.MousePosition = end;
            }
            foreach (var h in Handlers<IDragHandler>(dragged)) Safe(() => h.OnDrag(data));
            if (to != null) foreach (var h in Handlers<IDropHandler>(HandlerObject<IDropHandler>(to))) Safe(() => h.OnDrop(data));
            foreach (var h in Handlers<IEndDragHandler>(dragged)) Safe(() => h.OnEndDrag(data));
        }

        internal static void Reset() => _hovered.Clear();
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public int sortingOrder;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable = true, ignoreParentGroups;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public bool preserveAspect;
        float _fillAmount = 1f;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
        /// <summary>
        /// Uses the sprite's pixel height whatever the image type; Unity divides by the image's
        /// pixels per unit and uses the sprite's border size for sliced and tiled images.
        /// </summary>
        public float preferredHeight => sprite == null ? 0f : sprite.rect.height;
        public override void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size; }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public SpriteState spriteState;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.enabled && g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Fires for any pointer click; Unity's Button ignores clicks whose button is not the
            // left one.
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool _isOn;

        public bool isOn { get => _isOn; set => Set(value, true); }

        void Set(bool value, bool notify)
        {
            if (_isOn == value) return;
            if (!value && group != null && !group.allowSwitchOff && isActiveAndEnabled && group.isActiveAndEnabled && !group.ActiveToggles().Any(t => t != this)) return;
            _isOn = value;
            if (value && group != null) foreach (Toggle other in group.ActiveToggles().Where(t => t != this).ToList()) other.Set(false, notify);
            if (notify) onValueChanged.Invoke(_isOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
        public IEnumerable<Toggle> ActiveToggles() => World.Objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this && t.isOn && t.enabled).ToList();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        float _value;

        public float value { get => _value; set => Set(value, true); }

        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
            if (_value == v) return;
            _value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        float _value;
        /// <summary>
        /// Setting value only clamps and stores it; Unity's Scrollbar also invokes its
        /// onValueChanged event when the value changes.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class ScrollRect : Behaviour
    {
        public float scrollSensitivity = 1f;
        Vector2 _position;
        /// <summary>
        /// Only stores the clamped pair; Unity's ScrollRect moves its content when this is set and
        /// reads the value back from the content's position.
        /// </summary>
        public Vector2 normalizedPosition { get => _position; set => _position = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
        public float verticalNormalizedPosition { get => _position.y; set => normalizedPosition = new Vector2(_position.x, value); }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public void SetText(string value) => text = value;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public TMP_Text textComponent;
        string _text = "";

        public string text
        {
            get => _text;
            set
            {
                string v = value ?? "";
                if (v == _text) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
