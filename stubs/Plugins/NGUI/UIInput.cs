// Stand-in for the NGUI plug-in: a text field shown by its label. The label shows the text, or the
// default text while the field is empty and not selected. Typing arrives as OnInput(string).
// SetImeEventName is this project's own addition: the field tells an object when it is selected or left.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int maxChars;
    public Color activeColor = Color.white;

    string text_ = "";
    string defaultText_ = "";
    Color defaultColor_ = Color.white;
    bool init_;
    GameObject imeTarget_;
    string imeEventName_;

    public string text
    {
        get
        {
            Init();
            return text_;
        }
        set
        {
            Init();
            text_ = value ?? "";
            UpdateLabel();
        }
    }

    public string defaultText
    {
        get
        {
            Init();
            return defaultText_;
        }
        set
        {
            Init();
            defaultText_ = value ?? "";
            UpdateLabel();
        }
    }

    public bool selected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (value)
            {
                UICamera.selectedObject = gameObject;
            }
            else if (UICamera.selectedObject == gameObject)
            {
                UICamera.selectedObject = null;
            }
        }
    }

    // The target is sent eventName(bool selected) each time the field is selected or left.
    public void SetImeEventName(GameObject target, string eventName)
    {
        imeTarget_ = target;
        imeEventName_ = eventName;
    }

    void Init()
    {
        if (init_)
        {
            return;
        }
        init_ = true;
        if (label == null)
        {
            label = GetComponentInChildren<UILabel>();
        }
        if (label != null)
        {
            defaultText_ = label.text;
            defaultColor_ = label.color;
        }
    }

    // The field knows its default text (what its label held) from Awake, before other scripts' Start writes the label.
    void Awake()
    {
        Init();
    }

    void UpdateLabel()
    {
        if (label == null)
        {
            return;
        }
        bool shown = selected || text_.Length > 0;
        label.text = shown ? text_ : defaultText_;
        label.color = shown ? activeColor : defaultColor_;
    }

    void OnSelect(bool isSelected)
    {
        Init();
        if (label != null && enabled)
        {
            if (isSelected)
            {
                // What the label shows becomes the text, unless it is the default text.
                text_ = label.text == defaultText_ ? "" : label.text;
                label.color = activeColor;
            }
            UpdateLabel();
        }
        if (imeTarget_ != null && !string.IsNullOrEmpty(imeEventName_))
        {
            imeTarget_.SendMessage(imeEventName_, isSelected, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Typed characters: '\b' erases the last one, other control characters are ignored; maxChars bounds the length.
    void OnInput(string input)
    {
        Init();
        if (!enabled || input == null)
        {
            return;
        }
        foreach (char c in input)
        {
            if (c == '\b')
            {
                if (text_.Length > 0)
                {
                    text_ = text_.Substring(0, text_.Length - 1);
                }
            }
            else if (!char.IsControl(c) && (maxChars <= 0 || text_.Length < maxChars))
            {
                text_ += c;
            }
        }
        UpdateLabel();
    }
}
