// Stand-in for Unity's UI (UnityEngine.UI and UnityEngine.Events): graphics keep their values; buttons,
// toggles, sliders and input fields keep their state and fire their events as a click or an edit would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>A listener set in the scene or prefab: a target and a method name, remapped on Instantiate.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;
        public bool passValue;
    }

    [Serializable]
    public class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public string GetPersistentMethodName(int index) { return persistentCalls[index].method; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }
        /// <summary>Wires a handler as the scene or prefab would: the target's method, by name.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method, argument = argument });
        }
        /// <summary>Wires a handler that receives the event's own value (a toggle's state, a slider's value).</summary>
        public void AddPersistentValueListener(Object target, string method)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method, passValue = true });
        }
        protected void InvokePersistent(object value)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                var go = call.target as GameObject;
                if (go != null && call.method == "SetActive") { go.SetActive(value is bool b ? b : (bool)call.argument); continue; }
                Messages.Call(call.target, call.method, call.passValue ? value : call.argument);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<Action> listeners = new List<Action>();
        public void AddListener(Action a) { listeners.Add(a); }
        public void RemoveListener(Action a) { listeners.Remove(a); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (var l in listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T> : UnityEventBase
    {
        [NonSerialized] List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> a) { listeners.Add(a); }
        public void RemoveListener(Action<T> a) { listeners.Remove(a); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T value)
        {
            InvokePersistent(value);
            foreach (var l in listeners.ToArray()) l(value);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public float fillAmount = 1;
        public Type type;
    }


    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public void Select() { }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool value;
        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                if (value && group != null) group.NotifyOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        /// <summary>
        /// allowSwitchOff is stored but never consulted here, so the last toggle in a group can be
        /// turned off, whereas Unity keeps one toggle on when it is false.
        /// </summary>
        public bool allowSwitchOff;
        internal void NotifyOn(Toggle on)
        {
            foreach (var t in FindObjectsOfType<Toggle>().Where(t => t.group == this && t != on)) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        /// <summary>
        /// Changing minValue, maxValue or wholeNumbers does not re-clamp the current value here,
        /// whereas Unity re-applies the limits to the value when they change; only the value setter
        /// clamps.
        /// </summary>
        public float minValue, maxValue = 1;
        public bool wholeNumbers;
        float current;
        public float value
        {
            get { return current; }
            set
            {
                var v = Mathf.Clamp(wholeNumbers ? (float)Math.Round(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public int characterLimit;
        public bool isFocused { get; private set; }
        string current = "";
        public string text
        {
            get { return current; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>What typing into the field does: the text changes, then the edit ends.</summary>
        public void Type(string value) { isFocused = true; text = value; isFocused = false; onEndEdit.Invoke(text); }
        public void ActivateInputField() { isFocused = true; }
    }

    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        /// <summary>
        /// normalizedPosition is a plain field that dragging and scrolling never update, whereas
        /// Unity computes it from the content's position within the viewport.
        /// </summary>
        public Vector2 normalizedPosition;
        public void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// The drag delta is added to the content with no movement limits, elasticity or inertia,
        /// whereas Unity's ScrollRect keeps the content within the viewport as its movement type
        /// directs.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            content.anchoredPosition += new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
        }
        public void OnEndDrag(PointerEventData eventData) { }
        public void OnScroll(PointerEventData eventData)
        {
            if (content == null) return;
            content.anchoredPosition += new Vector2(horizontal ? eventData.scrollDelta.x : 0, vertical ? eventData.scrollDelta.y : 0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position;
        public Vector2 delta;
        public Vector2 scrollDelta;
        public InputButton button;
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public Camera pressEventCamera;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class BaseInputModule : Behaviour { }
    public class PointerInputModule : BaseInputModule { }
    public class StandaloneInputModule : PointerInputModule { }

    public class EventSystem : Behaviour
    {
        static EventSystem fallback;
        public static EventSystem current
        {
            get
            {
                var e = FindObjectOfType<EventSystem>();
                if (e != null) return e;
                // When no EventSystem exists, one is created and kept as a fallback, whereas
                // Unity's EventSystem.current is null until one is present.
                if (fallback == null) fallback = new GameObject("EventSystem").AddComponent<EventSystem>();
                return fallback;
            }
        }
        /// <summary>The host sets the object under the pointer; a UI object there blocks clicks on the world.</summary>
        public static GameObject pointerOver;
        public bool sendNavigationEvents = true;
        public bool IsPointerOverGameObject() { return pointerOver != null && pointerOver.GetComponent<RectTransform>() != null; }
        public bool IsPointerOverGameObject(int pointerId) { return IsPointerOverGameObject(); }
    }
}
