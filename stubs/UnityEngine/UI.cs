// Stand-in for the Unity engine's UI components (UnityEngine.UI): they hold their values and raise their events; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of everything drawn in the UI.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>How much of a filled image shows, 0 to 1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; }
        }

        /// <summary>Where the fill starts; its meaning depends on the fill method.</summary>
        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }

    /// <summary>Base of the controls a user can interact with.</summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>The graphic that shows the control's state; when none is set, the graphic on the same object.</summary>
        public Graphic targetGraphic
        {
            get
            {
                // This getter looks up a Graphic on the same object the first time it finds none
                // and keeps the result. Unity's getter only returns the assigned field; Unity
                // assigns the graphic when the component is reset in the editor, not when the
                // property is read.
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        /// <summary>Interactable itself and not blocked by a CanvasGroup on or above it.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && CanvasGroup.AllowsInteraction(transform);
        }

        protected bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>A button; the default button carries its Image on the same object.</summary>
    [RequireComponent(typeof(Image))]
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>A left click invokes onClick while the button is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private bool m_IsOn;

        /// <summary>Setting a new value invokes onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // A change here only stores the value and invokes the event. This stub has no
                // toggle group, so turning one toggle on never turns others off, unlike Unity's
                // Toggle when it belongs to a ToggleGroup.
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>Sets the value without invoking onValueChanged.</summary>
        public void SetIsOnWithoutNotify(bool value)
        {
            m_IsOn = value;
        }

        /// <summary>A left click flips isOn while the toggle is active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>Clamped to minValue..maxValue (rounded with wholeNumbers); a change invokes onValueChanged.</summary>
        public float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set
            {
                float newValue = Mathf.Clamp(value, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
                if (m_WholeNumbers)
                {
                    newValue = Mathf.Round(newValue);
                }
                if (m_Value == newValue)
                {
                    return;
                }
                m_Value = newValue;
                m_OnValueChanged.Invoke(newValue);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;

        /// <summary>The scroll position, 0 to 1.</summary>
        public float value
        {
            get { return m_Value; }
            // Setting the value here only clamps and stores it. This stub has no onValueChanged
            // event, unlike Unity's Scrollbar, which invokes one when the value changes, so code
            // listening for scrollbar moves gets no call.
            set { m_Value = Mathf.Clamp01(value); }
        }

        /// <summary>The handle's share of the track, 0 to 1.</summary>
        public float size
        {
            get { return m_Size; }
            set { m_Size = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private const string EmailSymbols = "!#$%&'*+-/=?^_`{|}~.@";

        [SerializeField] private Text m_TextComponent;
        [SerializeField] private ContentType m_ContentType;
        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        private int caret;

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                UpdateLabel();
            }
        }

        /// <summary>Setting it keeps only the characters the content type allows; a change invokes onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>Invoked with the text when editing ends (submit or leaving the field).</summary>
        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public int caretPosition
        {
            get { return caret; }
            set { caret = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        private void OnEnable()
        {
            UpdateLabel();
        }

        private void SetText(string value, bool sendCallback)
        {
            if (m_Text == value)
            {
                return;
            }
            value = value ?? "";
            StringBuilder accepted = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                char kept = Validate(accepted.ToString(), accepted.Length, ch);
                if (kept != '\0')
                {
                    accepted.Append(kept);
                }
            }
            m_Text = accepted.ToString();
            caret = Mathf.Clamp(caret, 0, m_Text.Length);
            UpdateLabel();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>The character to insert at pos for the content type, or '\0' to refuse it.</summary>
        private char Validate(string current, int pos, char ch)
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                    if (char.IsDigit(ch) || (ch == '-' && pos == 0 && current.IndexOf('-') < 0))
                    {
                        return ch;
                    }
                    return '\0';
                case ContentType.DecimalNumber:
                    if (char.IsDigit(ch) || (ch == '-' && pos == 0 && current.IndexOf('-') < 0))
                    {
                        return ch;
                    }
                    if ((ch == '.' || ch == ',') && current.IndexOfAny(new[] { '.', ',' }) < 0)
                    {
                        return ch;
                    }
                    return '\0';
                case ContentType.Pin:
                    // Pin accepts digits only in this stub. Unity validates Pin like
                    // IntegerNumber, so a leading minus sign is also kept there, and both hide the
                    // text behind asterisks.
                    return char.IsDigit(ch) ? ch : '\0';
                case ContentType.Alphanumeric:
                    return char.IsLetterOrDigit(ch) ? ch : '\0';
                case ContentType.Name:
                    if (char.IsLetter(ch))
                    {
                        return pos == 0 || current[pos - 1] == ' ' ? char.ToUpperInvariant(ch) : ch;
                    }
                    return ch == ' ' || ch == '\'' ? ch : '\0';
                case ContentType.EmailAddress:
                    if (char.IsLetterOrDigit(ch) || (EmailSymbols.IndexOf(ch) >= 0 && !(ch == '@' && current.IndexOf('@') >= 0)))
                    {
                        return ch;
                    }
                    return '\0';
                default:
                    return ch;
            }
        }

        /// <summary>Shows the text in the text component, hidden behind asterisks for passwords and pins.</summary>
        private void UpdateLabel()
        {
            if (m_TextComponent == null)
            {
                return;
            }
            bool hidden = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin;
            m_TextComponent.text = hidden ? new string('*', m_Text.Length) : m_Text;
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData(string text)
            {
                m_Text = text;
            }

            /// <summary>
            /// The sprite argument is ignored and the option keeps only its text in this stub,
            /// unlike Unity, whose option data also stores the sprite as its image.
            /// </summary>
            public OptionData(string text, Sprite image)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        /// <summary>The options; the list may be changed in place (call RefreshShownValue after).</summary>
        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>The chosen index; a new value is clamped to the options, shown in the caption and invokes onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        private void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>Writes the chosen option's text into the caption.</summary>
        public void RefreshShownValue()
        {
            if (m_CaptionText == null)
            {
                return;
            }
            OptionData data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            m_CaptionText.text = data != null && data.text != null ? data.text : "";
        }

        private void Start()
        {
            RefreshShownValue();
        }
    }

    /// <summary>A scrollable view of its content inside its viewport; positions are held, not computed.</summary>
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_VerticalScrollbar;

        private Vector2 velocityValue;
        private float verticalPosition = 1f;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { m_VerticalScrollbar = value; }
        }

        /// <summary>Scroll speed in units per second.</summary>
        public Vector2 velocity
        {
            get { return velocityValue; }
            set { velocityValue = value; }
        }

        /// <summary>0 at the bottom, 1 at the top; the vertical scrollbar follows it.</summary>
        public float verticalNormalizedPosition
        {
            get { return verticalPosition; }
            set
            {
                verticalPosition = value;
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.value = value;
                }
            }
        }

        public void StopMovement()
        {
            velocityValue = Vector2.zero;
        }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }
    }

    /// <summary>Lays children out in a grid (settings held only).</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner
        {
            /// <summary>
            /// Each of these enums defines only its default member in this stub. Unity also defines
            /// UpperRight, LowerLeft and LowerRight corners, a Vertical axis, and FixedColumnCount
            /// and FixedRowCount constraints.
            /// </summary>
            UpperLeft = 0
        }

        public enum Axis
        {
            Horizontal = 0
        }

        public enum Constraint
        {
            Flexible = 0
        }

        [SerializeField] private Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField] private Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] private int m_ConstraintCount = 2;

        public Corner startCorner
        {
            get { return m_StartCorner; }
            set { m_StartCorner = value; }
        }

        public Axis startAxis
        {
            get { return m_StartAxis; }
            set { m_StartAxis = value; }
        }

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }

        /// <summary>Columns or rows for a fixed constraint; at least 1.</summary>
        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;

        /// <summary>When true, layout groups leave this object out.</summary>
        public bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            set { m_IgnoreLayout = value; }
        }
    }
}
