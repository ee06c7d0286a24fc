// Stand-in for UnityEngine.UI (UnityEngine.UI.dll): the uGUI components keep the state the game sets
// and reads (texts, colors, sprites, values); nothing is drawn. InputField.Type is the stand-in's
// way to type into a field as a player does.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;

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
        string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        // Placeholder sprites have no pixel size, so the rect keeps its size.
        public void SetNativeSize()
        {
        }
    }

    public class Selectable : UIBehaviour
    {
        bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // As Unity: interactable itself and no CanvasGroup on it or above it that forbids interaction
        // (a group with ignoreParentGroups is not modelled: the game sets none).
        internal bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                {
                    CanvasGroup group = c as CanvasGroup;
                    if (group != null && !group.interactable)
                        return false;
                }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        // What Unity's Button.OnPointerClick does.
        internal void Press()
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float m_Value;

        // Kept within the default range 0..1, as Unity's Slider does.
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { m_IsOn = value; }
        }

        // What Unity's Toggle.OnPointerClick does: a tap flips it.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        string m_Text = "";

        public OnValidateInput onValidateInput { get; set; }

        // As Unity 5: a text set by code also passes each character through onValidateInput.
        public string text
        {
            get { return m_Text; }
            set
            {
                string cleaned = (value ?? "").Replace("\0", "").Replace("\n", "").Replace("\t", "");
                if (onValidateInput == null)
                {
                    m_Text = cleaned;
                    return;
                }
                m_Text = "";
                foreach (char c in cleaned)
                    Append(c);
            }
        }

        // Stand-in hook: types s at the end of the field, one character at a time, as a player's
        // keyboard does; onValidateInput may change each character, and '\0' drops it.
        public void Type(string s)
        {
            foreach (char c in s ?? "")
                Append(c);
        }

        void Append(char c)
        {
            if (onValidateInput != null)
                c = onValidateInput(m_Text, m_Text.Length, c);
            if (c != '\0')
                m_Text += c;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        float m_VerticalNormalizedPosition;

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = value; }
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    // Lays nothing out here; the game only switches it on and off (enabled).
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
