// Stand-in for the NGUI plug-in: a text widget. The text is kept verbatim, [RRGGBB] and [-] colour codes included.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    [SerializeField]
    string text_ = "";
    [SerializeField]
    int lineWidth_;
    [SerializeField]
    Effect effectStyle_ = Effect.None;
    [SerializeField]
    Color effectColor_ = Color.black;

    public string text
    {
        get { return text_; }
        set { text_ = value ?? ""; }
    }

    // The wrap width in pixels; 0 means no wrapping.
    public int lineWidth
    {
        get { return lineWidth_; }
        set { lineWidth_ = value; }
    }

    public Effect effectStyle
    {
        get { return effectStyle_; }
        set { effectStyle_ = value; }
    }

    public Color effectColor
    {
        get { return effectColor_; }
        set { effectColor_ = value; }
    }

    // The printed size in units of the font size (the transform's scale): the widest line, and the line count.
    // A wide (CJK) character takes one unit, any other half a unit.
    public override Vector2 relativeSize
    {
        get
        {
            string printed = StripCodes(text_);
            if (printed.Length == 0)
            {
                return Vector2.zero;
            }
            float scale = cachedTransform.localScale.x;
            float maxWidth = lineWidth_ > 0 && scale > 0f ? lineWidth_ / scale : float.MaxValue;
            float widest = 0f;
            int lines = 1;
            float width = 0f;
            foreach (char c in printed)
            {
                if (c == '\n')
                {
                    lines++;
                    width = 0f;
                    continue;
                }
                float w = c >= 0x1100 ? 1f : 0.5f;
                if (width > 0f && width + w > maxWidth)
                {
                    lines++;
                    width = 0f;
                }
                width += w;
                widest = Mathf.Max(widest, width);
            }
            return new Vector2(widest, lines);
        }
    }

    static string StripCodes(string s)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '[')
            {
                if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']')
                {
                    i += 2;
                    continue;
                }
                if (i + 7 < s.Length && s[i + 7] == ']' && IsHex(s, i + 1, 6))
                {
                    i += 7;
                    continue;
                }
            }
            if (s[i] != '\r')
            {
                sb.Append(s[i]);
            }
        }
        return sb.ToString();
    }

    static bool IsHex(string s, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            if (!System.Uri.IsHexDigit(s[i]))
            {
                return false;
            }
        }
        return true;
    }
}
