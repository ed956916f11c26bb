// Stand-in for UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI: components hold
// their state and fire their events; layout is stored, not computed; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Holds each UI component's state and fires its events as soon as a value is set or a pointer
    /// handler runs; ExecuteEvents passes those calls to active components.
    /// </summary>
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A listener wired in a view, as Unity's inspector wires them.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public MethodInfo Method;
        public object Argument;
        public bool Dynamic;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] protected List<Delegate> m_Runtime = new List<Delegate>();

        internal void AddPersistent(PersistentCall c) { m_PersistentCalls.Add(c); }
        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            UnityEventBase e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall c in m_PersistentCalls)
                e.m_PersistentCalls.Add(new PersistentCall { Target = remap(c.Target), Method = c.Method, Dynamic = c.Dynamic, Argument = c.Argument is Object ? remap((Object)c.Argument) : c.Argument });
            return e;
        }
        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall c in m_PersistentCalls.ToArray())
            {
                if (c.Target == null) continue;
                object[] a = c.Method.GetParameters().Length == 0 ? null : new[] { c.Dynamic ? args[0] : c.Argument };
                try { c.Method.Invoke(c.Target, a); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
            foreach (Delegate d in m_Runtime.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { InvokeAll(new object[0]); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_Runtime.Add(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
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

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public EventSystem currentInputModule;
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
    }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position, delta;
        public bool eligibleForClick;
        public Camera pressEventCamera;
        public GameObject pointerPress, pointerEnter;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
    public struct RaycastResult { public GameObject gameObject; }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current;
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
        /// <summary>The UI object that the console presses on; nothing else is laid out on a screen here.</summary>
        public static GameObject PressedUI;
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (PressedUI != null) raycastResults.Add(new RaycastResult { gameObject = PressedUI });
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);
        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static EventFunction<IBeginDragHandler> beginDragHandler = (h, e) => h.OnBeginDrag((PointerEventData)e);
        public static EventFunction<IDragHandler> dragHandler = (h, e) => h.OnDrag((PointerEventData)e);
        public static EventFunction<IEndDragHandler> endDragHandler = (h, e) => h.OnEndDrag((PointerEventData)e);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            T[] handlers = target.GetComponents<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToArray();
            foreach (T h in handlers)
            {
                try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Length > 0;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Filled = 3 }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;
        [SerializeField] float m_FillAmount = 1;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] int m_FontSize = 14;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public float lineSpacing = 1;
        /// <summary>An estimate: nothing measures glyphs here.</summary>
        public float preferredWidth { get { return m_Text.Split('\n').Max(l => l.Length) * m_FontSize; } }
        public float preferredHeight { get { return m_Text.Split('\n').Length * m_FontSize * lineSpacing; } }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        /// <summary>
        /// Unity's default highlighted color is a 245-of-255 gray and its pressed color a
        /// 200-of-255 gray, not the white and half gray used here.
        /// </summary>
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = .1f }; } }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        /// <summary>
        /// Reads only the flag, whereas Unity's also returns false when a parent CanvasGroup blocks
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }
        public virtual void OnPointerDown(PointerEventData e) { }
        public virtual void OnPointerUp(PointerEventData e) { }
        public virtual void OnPointerExit(PointerEventData e) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
        void Press() { if (IsActive() && IsInteractable()) m_OnClick.Invoke(); }
        /// <summary>
        /// Ignores which button the event carries, whereas Unity's Button reacts only to the left
        /// button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData e) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
        public Graphic graphic;
        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (value != null && IsActive())
                {
                    value.RegisterToggle(this);
                    if (m_IsOn) value.NotifyToggleOn(this);
                }
            }
        }
        protected virtual void OnEnable() { if (m_Group != null) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this); } }
        protected virtual void OnDisable() { if (m_Group != null) m_Group.UnregisterToggle(this); }
        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        void Set(bool value, bool send)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // Unity also needs the group itself to be active and enabled before it applies the
            // group rule; this stub checks only the toggle.
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            // Shows or hides the graphic by enabling it, whereas Unity fades its alpha and leaves
            // it enabled.
            if (graphic != null) graphic.enabled = m_IsOn;
            if (send) m_OnValueChanged.Invoke(m_IsOn);
        }
        void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }
        public virtual void OnPointerClick(PointerEventData e) { InternalToggle(); }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }
        public void RegisterToggle(Toggle t) { if (!m_Toggles.Contains(t)) m_Toggles.Add(t); }
        public void UnregisterToggle(Toggle t) { m_Toggles.Remove(t); }
        /// <summary>
        /// Unity throws an ArgumentException when the toggle isn't registered in the group; this
        /// stub skips that check and turns the others off anyway.
        /// </summary>
        public void NotifyToggleOn(Toggle t)
        {
            foreach (Toggle other in m_Toggles.ToArray())
                if (other != t && other != null) other.isOn = false;
        }
        public bool AnyTogglesOn() { return m_Toggles.Any(x => x != null && x.isOn); }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, IntegerNumber = 2, DecimalNumber = 3, Password = 7 }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        public Text textComponent;
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public bool isFocused { get; private set; }
        public string text
        {
            get { return m_Text; }
            // Unity's setter also drops characters that the content type rejects; this one only
            // trims to the limit, so only Type filters numbers.
            set
            {
                value = value ?? string.Empty;
                if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
                if (value == m_Text) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
        /// <summary>What a user's typing does: the text changes, then editing ends.</summary>
        public void Type(string value) { isFocused = true; text = Keyboard(value); isFocused = false; m_OnEndEdit.Invoke(m_Text); }
        /// <summary>The characters a number field's keyboard lets through: digits, a leading '-', one '.' in a decimal.</summary>
        string Keyboard(string value)
        {
            if (m_ContentType != ContentType.IntegerNumber && m_ContentType != ContentType.DecimalNumber) return value;
            System.Text.StringBuilder kept = new System.Text.StringBuilder();
            foreach (char c in value ?? string.Empty)
                if (char.IsDigit(c) || (c == '-' && kept.Length == 0) || (c == '.' && m_ContentType == ContentType.DecimalNumber && !kept.ToString().Contains('.'))) kept.Append(c);
            return kept.ToString();
        }
        public void ActivateInputField() { isFocused = true; }
        public void OnPointerClick(PointerEventData e) { ActivateInputField(); }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue, m_MaxValue = 1, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public float value { get { return m_Value; } set { Set(value, true); } }
        void Set(float v, bool send)
        {
            // Unity clamps with minValue as the lower bound even when it exceeds maxValue. Here
            // the bounds are ordered first, so with min 1, max 0 and a value of 0.5 the result
            // stays 0.5, where Unity gives 1.
            v = Mathf.Clamp(v, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (send) m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();
        public float value
        {
            get { return m_Value; }
            set { value = Mathf.Clamp01(value); if (value == m_Value) return; m_Value = value; m_OnValueChanged.Invoke(value); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Normalized = new Vector2(0, 1);
        public RectTransform content, viewport;
        public bool horizontal = true;
        public Vector2 velocity;
        /// <summary>
        /// Fires at once and moves nothing, whereas Unity's ScrollRect moves the content and
        /// reports the change from a later LateUpdate.
        /// </summary>
        public Vector2 normalizedPosition { get { return m_Normalized; } set { if (value == m_Normalized) return; m_Normalized = value; m_OnValueChanged.Invoke(value); } }
        public float verticalNormalizedPosition { get { return m_Normalized.y; } set { normalizedPosition = new Vector2(m_Normalized.x, value); } }
        /// <summary>
        /// No drag handler interface is implemented here, so ExecuteEvents never reaches these
        /// empty methods; Unity's ScrollRect implements them and drags its content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData e) { }
        public virtual void OnDrag(PointerEventData e) { }
        public virtual void OnEndDrag(PointerEventData e) { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100), m_Spacing;
        [SerializeField] Constraint m_Constraint;
        [SerializeField] int m_ConstraintCount = 1;
        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        /// <summary>Columns and rows as Unity's grid fills them: the constraint, else as many columns as the width holds.</summary>
        void Cells(out int columns, out int rows)
        {
            int n = Math.Max(1, transform.m_Children.Count(c => c.gameObject.activeSelf && !c.m_Destroyed));
            float width = ((RectTransform)transform).rect.width - m_Padding.left - m_Padding.right;
            // Unity's preferred width takes the constraint count as it is for FixedColumnCount,
            // and ceil(sqrt(n)) columns when Flexible, with no cap at n. So FixedColumnCount 4
            // with 2 children spans 2 cells here and 4 in Unity.
            columns = m_Constraint == Constraint.FixedColumnCount ? m_ConstraintCount
                : m_Constraint == Constraint.FixedRowCount ? (n + m_ConstraintCount - 1) / m_ConstraintCount
                : Math.Max(1, Mathf.FloorToInt((width + m_Spacing.x + .001f) / (m_CellSize.x + m_Spacing.x)));
            columns = Math.Max(1, Math.Min(columns, n));
            rows = (n + columns - 1) / columns;
        }
        public float preferredWidth { get { int c, r; Cells(out c, out r); return m_Padding.left + m_Padding.right + c * m_CellSize.x + (c - 1) * m_Spacing.x; } }
        public float preferredHeight { get { int c, r; Cells(out c, out r); return m_Padding.top + m_Padding.bottom + r * m_CellSize.y + (r - 1) * m_Spacing.y; } }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public float spacing;
        /// <summary>The width fits the active children (what src/ reads back), as Unity's layout pass has done before a coroutine resumes.</summary>
        void Update()
        {
            // Unity's layout groups only place their children and never resize themselves; there,
            // sizing is a ContentSizeFitter's job.
            RectTransform rt = (RectTransform)transform;
            float width = padding.left + padding.right - spacing;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf) width += ((RectTransform)child).sizeDelta.x + spacing;
            rt.sizeDelta = new Vector2(Mathf.Max(0, width), rt.sizeDelta.y);
        }
    }
    /// <summary>Fits its height to its active children's heights (the one fit that src/ reads back).</summary>
    public class ContentSizeFitter : UIBehaviour
    {
        void LateUpdate()
        {
            float h = 0;
            foreach (Transform c in transform) if (c.gameObject.activeSelf) h += ((RectTransform)c).sizeDelta.y;
            RectTransform rt = (RectTransform)transform;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, h);
        }
    }
    public class LayoutElement : UIBehaviour
    {
        public float minHeight = -1, preferredWidth = -1, preferredHeight = -1;
    }
    public class GraphicRaycaster : UIBehaviour
    {
        /// <summary>Nothing is laid out on a screen here, so no UI is ever hit.</summary>
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public static class RectTransformUtility
    {
        /// <summary>A screen-space canvas: the world point is the screen point.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // Ignores rect and cam and never returns false, whereas Unity projects the point onto
            // the rectangle's plane and returns false when the ray misses it.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0);
            return true;
        }
    }
}
