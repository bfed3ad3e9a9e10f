// Stands in for Unity's UI module (UnityEngine.UI), UnityEngine.Events, UnityEngine.EventSystems and
// UnityEngine.SceneManagement. UI components are value holders (no rendering or layout engine):
// Text, Image, Button, Toggle, InputField, Scrollbar, Slider, ContentSizeFitter; a click is
// Button.OnPointerClick (or onClick.Invoke), which respects active, enabled and interactable.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{

}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        /// <summary>Removes the listeners added from scripts (AddListener).</summary>
        public void RemoveAllListeners() => calls.Clear();

        internal void Add(Delegate d) { if (d != null) calls.Add(d); }

        internal void Remove(Delegate d)
        {
            int i = calls.LastIndexOf(d);
            if (i >= 0) calls.RemoveAt(i);
        }

    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (var d in calls.ToArray()) ((UnityAction)d)();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (var d in calls.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var d in calls.ToArray()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public int pointerId { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem currentValue;

        /// <summary>The first EventSystem added (there is no input here; it only answers queries).</summary>
        public static EventSystem current
        {
            get => currentValue != null ? currentValue : null;
            set => currentValue = value;
        }

        public EventSystem() { if (currentValue == null) currentValue = this; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => currentSelectedGameObject = selected;

        /// <summary>
        /// Always false in this stub, with no pointer raycast behind it, unlike Unity, where it
        /// reports whether the pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    /// <summary>One scene, built by the example: loads are only logged.</summary>
    public static class SceneManager
    {
        static Scene active = new Scene("Game", 0);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Debug.Log("[SceneManager] LoadScene #" + sceneBuildIndex + " (" + mode + ")");
            // Only the build index changes; the scene keeps its name and nothing is loaded or
            // unloaded, unlike Unity, which replaces or adds the scene's objects.
            active = new Scene(active.name, sceneBuildIndex);
        }
    }
}

namespace UnityEngine.UI
{
    // ---------------------------------------------------------------- graphics

    public abstract class Graphic : UIBehaviour
    {
        Color colorValue = Color.white;

        public virtual Color color { get => colorValue; set => colorValue = value; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string textValue = "";

        public virtual string text { get => textValue; set => textValue = value ?? ""; }
        public int fontSize { get; set; } = 14;

        /// <summary>An estimate (no fonts here): full-width characters are fontSize wide, others half; the widest line.</summary>
        public float preferredWidth
        {
            get
            {
                float best = 0f;
                foreach (var line in StripTags(textValue).Split('\n'))
                {
                    float w = 0f;
                    foreach (char ch in line) w += ch >= 0x2E80 ? fontSize : fontSize * 0.5f;
                    if (w > best) best = w;
                }
                return best;
            }
        }


        static string StripTags(string s)
        {
            if (string.IsNullOrEmpty(s) || s.IndexOf('<') < 0) return s ?? "";
            return System.Text.RegularExpressions.Regex.Replace(s, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        float fillAmountValue = 1f;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }

        /// <summary>No layout here: does nothing.</summary>
        public void SetNativeSize() { }
    }


    // ---------------------------------------------------------------- selectables

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        bool interactableValue = true;

        public bool interactable { get => interactableValue; set => interactableValue = value; }

        /// <summary>Interactable itself and not blocked by a CanvasGroup above it.</summary>
        public virtual bool IsInteractable()
        {
            if (!interactableValue) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.gameObject.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }

        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => onClickValue; set => onClickValue = value; }

        /// <summary>A tap: runs onClick when the button is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A null eventData counts as a left click in this stub, unlike Unity, which reads the
            // button from it without a null check.
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClickValue.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool isOnValue;
        ToggleEvent onValueChangedValue = new ToggleEvent();

        public ToggleEvent onValueChanged { get => onValueChangedValue; set => onValueChangedValue = value; }
        /// <summary>
        /// The group is only stored: turning this toggle on does not switch off the others in the
        /// group, and allowSwitchOff is never consulted, unlike Unity's ToggleGroup.
        /// </summary>
        public ToggleGroup group { get; set; }

        /// <summary>Setting a new value runs onValueChanged.</summary>
        public bool isOn
        {
            get => isOnValue;
            set => Set(value, true);
        }

        void Set(bool value, bool notify)
        {
            if (isOnValue == value) return;
            isOnValue = value;
            if (notify) onValueChangedValue.Invoke(value);
        }

        /// <summary>A tap flips isOn when active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public class EndEditEvent : UnityEvent<string> { }

        string textValue = "";
        OnChangeEvent onValueChangedValue = new OnChangeEvent();
        /// <summary>
        /// Never invoked in this stub, because no editing session starts or ends; in Unity it runs
        /// when editing finishes.
        /// </summary>
        SubmitEvent onEndEditValue = new SubmitEvent();

        public OnChangeEvent onValueChanged { get => onValueChangedValue; set => onValueChangedValue = value; }
        public SubmitEvent onEndEdit { get => onEndEditValue; set => onEndEditValue = value; }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        /// <summary>
        /// Always false in this stub, unlike Unity, where it is true while the field is being
        /// edited.
        /// </summary>
        public bool isFocused => false;

        /// <summary>Setting a new value (cut to characterLimit) runs onValueChanged.</summary>
        public string text
        {
            get => textValue;
            set => Set(value, true);
        }

        void Set(string value, bool notify)
        {
            value ??= "";
            // Only the length limit applies here; contentType is stored but never used to filter
            // characters, unlike Unity, which validates text set through this property against the
            // content type. For example, with characterLimit 3, "abcdef" becomes "abc".
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (textValue == value) return;
            textValue = value;
            if (textComponent != null) textComponent.text = value;
            if (notify) onValueChangedValue.Invoke(value);
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        public class ScrollEvent : UnityEvent<float> { }

        float valueValue;
        float sizeValue = 0.2f;
        ScrollEvent onValueChangedValue = new ScrollEvent();

        public ScrollEvent onValueChanged { get => onValueChangedValue; set => onValueChangedValue = value; }
        public Direction direction { get; set; }
        public int numberOfSteps { get; set; }
        public RectTransform handleRect { get; set; }

        /// <summary>Clamped to 0..1.</summary>
        public float size { get => sizeValue; set => sizeValue = Mathf.Clamp01(value); }

        /// <summary>Clamped to 0..1; a change runs onValueChanged.</summary>
        public float value
        {
            get
            {
                float v = valueValue;
                if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
                return v;
            }
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool notify)
        {
            float before = value;
            valueValue = Mathf.Clamp01(input);
            if (before == value) return;
            if (notify) onValueChangedValue.Invoke(value);
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }
        public class SliderEvent : UnityEvent<float> { }

        float minValueValue;
        float maxValueValue = 1f;
        float valueValue;
        SliderEvent onValueChangedValue = new SliderEvent();

        public SliderEvent onValueChanged { get => onValueChangedValue; set => onValueChangedValue = value; }
        public Direction direction { get; set; }
        public RectTransform handleRect { get; set; }
        public bool wholeNumbers { get; set; }

        public float minValue { get => minValueValue; set { minValueValue = value; Set(valueValue, true); } }
        public float maxValue { get => maxValueValue; set { maxValueValue = value; Set(valueValue, true); } }

        /// <summary>Clamped to minValue..maxValue (rounded with wholeNumbers); a change runs onValueChanged.</summary>
        public float value
        {
            get => wholeNumbers ? Mathf.Round(valueValue) : valueValue;
            set => Set(value, true);
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, minValueValue, maxValueValue);
            if (wholeNumbers) v = Mathf.Round(v);
            if (valueValue == v) return;
            valueValue = v;
            if (notify) onValueChangedValue.Invoke(v);
        }
    }


    // ---------------------------------------------------------------- layout (no layout engine)

    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutSelfController : ILayoutController { }

    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }

        public FitMode horizontalFit { get; set; }

        /// <summary>No layout here: does nothing.</summary>
        public virtual void SetLayoutHorizontal() { }
        /// <summary>
        /// Also does nothing in this stub, so the rect keeps its size, unlike Unity, where the
        /// fitter resizes the rect to its content's min or preferred size.
        /// </summary>
        public virtual void SetLayoutVertical() { }
    }

    public static class LayoutRebuilder
    {
        /// <summary>No layout here: does nothing.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
