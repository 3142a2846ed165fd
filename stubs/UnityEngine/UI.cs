// Stand-in for UnityEngine.UI: graphics (Image, Text), selectables (Button, Toggle, InputField, Dropdown) with
// Unity's interactable rule (canvas groups above included), ScrollRect, LayoutElement and simple layout groups
// that place their active children in a row, a column or a grid. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public struct Navigation
    {
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white }; }
        }
    }

    public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private Navigation m_Navigation;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        /// <summary>Interactable itself and allowed by every canvas group above it.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable && CanvasGroup.Allows(gameObject, g => g.interactable);
        }

        public virtual void Select()
        {
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        /// <summary>
        /// Any pointer button fires onClick here, because eventData is never read; Unity's Button
        /// ignores every click that is not a left click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Any pointer button flips the toggle in this stub; Unity's Toggle reacts to left clicks
        /// only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class InputField : Selectable, IUpdateSelectedHandler, IPointerClickHandler
    {
        public enum ContentType { Standard }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private ContentType m_ContentType;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] private bool focused;
        [NonSerialized] protected TouchScreenKeyboard m_Keyboard;

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text != value)
                {
                    m_Text = value;
                    m_OnValueChanged.Invoke(value);
                }
            }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } }
        public bool isFocused { get { return focused; } }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            focused = IsInteractable();
        }

        // A click on the field starts an edit, also when the field is still selected after the last one ended.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            focused = IsInteractable();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            EndEdit();
            base.OnDeselect(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            EndEdit();
        }

        // Return or Enter ends the edit (the keys are still down in this frame), as does Escape.
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            // Escape ends the edit here just as Enter does, keeps the typed text and passes it to
            // onEndEdit; Unity's InputField by default puts back the text it had before the edit
            // when Escape is pressed.
            if (focused && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Escape)))
            {
                OnSubmit(eventData);
            }
        }

        private void EndEdit()
        {
            if (focused)
            {
                focused = false;
                m_OnEndEdit.Invoke(m_Text);
            }
        }

        // A person's typing: the focused field's text is replaced, a character at a time.
        internal void TypeText(string typed)
        {
            text = string.Empty;
            foreach (char c in typed)
            {
                text = m_Text + c;
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } }

        public int value
        {
            get { return m_Value; }
            set
            {
                value = Math.Max(0, Math.Min(value, m_Options.Count - 1));
                if (m_Value != value)
                {
                    m_Value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void AddOptions(List<string> newOptions)
        {
            m_Options.AddRange(newOptions.Select(o => new OptionData(o)));
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_VerticalNormalizedPosition = 1f;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        /// <summary>
        /// Empty here, since this stub keeps no scroll velocity; Unity's ScrollRect sets its
        /// velocity to zero.
        /// </summary>
        public void StopMovement()
        {
        }

        // 1 is the top of the content, 0 its bottom; the content moves with it.
        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set
            {
                m_VerticalNormalizedPosition = Mathf.Clamp01(value);
                RectTransform view = transform as RectTransform;
                if (m_Content != null && view != null)
                {
                    float hidden = Math.Max(0f, m_Content.rect.height - view.rect.height);
                    Vector2 position = m_Content.anchoredPosition;
                    position.y = (1f - m_VerticalNormalizedPosition) * hidden;
                    m_Content.anchoredPosition = position;
                }
            }
        }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        /// <summary>
        /// One float serves both rows and columns here; Unity's base LayoutGroup has no spacing,
        /// and its GridLayoutGroup takes a Vector2 spacing.
        /// </summary>
        public float spacing { get; set; }

        protected IEnumerable<RectTransform> LaidOutChildren
        {
            get
            {
                return transform.children.OfType<RectTransform>()
                    .Where(c => c.gameObject.activeSelf);
            }
        }

        protected RectTransform Area { get { return (RectTransform)transform; } }

        internal abstract void Arrange();

        /// <summary>
        /// Children move only when this runs, through Canvas.ForceUpdateCanvases; Unity also
        /// rebuilds dirty layouts by itself before it draws a frame.
        /// </summary>
        internal static void RebuildAll()
        {
            foreach (LayoutGroup group in Engine.SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<LayoutGroup>()).Where(g => g.enabled))
            {
                group.Arrange();
            }
        }
    }

    /// <summary>Children left to right from the group's left edge, centred vertically.</summary>
    public class HorizontalLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// No padding or child alignment is read here; Unity's layout groups add padding and by
        /// default align children to the upper left rather than centring them.
        /// </summary>
        internal override void Arrange()
        {
            float x = Area.rect.x;
            foreach (RectTransform child in LaidOutChildren)
            {
                Vector2 size = child.sizeDelta;
                child.anchoredPosition = new Vector2(x + size.x * child.pivot.x, Area.rect.center.y + size.y * (child.pivot.y - 0.5f));
                x += size.x + spacing;
            }
        }
    }

    /// <summary>Children top to bottom from the group's top edge, centred horizontally.</summary>
    public class VerticalLayoutGroup : LayoutGroup
    {
        internal override void Arrange()
        {
            float y = Area.rect.y + Area.rect.height;
            foreach (RectTransform child in LaidOutChildren)
            {
                Vector2 size = child.sizeDelta;
                child.anchoredPosition = new Vector2(Area.rect.center.x + size.x * (child.pivot.x - 0.5f), y - size.y * (1f - child.pivot.y));
                y -= size.y + spacing;
            }
        }
    }

    /// <summary>Cells left to right, top to bottom, constraintCount to a row.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public int constraintCount { get; set; } = 2;

        internal override void Arrange()
        {
            int i = 0;
            foreach (RectTransform child in LaidOutChildren)
            {
                // Rows are always constraintCount cells wide, like Unity's FixedColumnCount
                // constraint; Unity's grid defaults to a flexible count that fits the width.
                int column = i % Math.Max(1, constraintCount);
                int row = i / Math.Max(1, constraintCount);
                child.sizeDelta = cellSize;
                child.anchoredPosition = new Vector2(Area.rect.x + cellSize.x * (column + child.pivot.x) + spacing * column,
                                                     Area.rect.y + Area.rect.height - cellSize.y * (row + 1f - child.pivot.y) - spacing * row);
                i++;
            }
        }
    }
}
