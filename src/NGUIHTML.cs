/*
 * Turns the html string into NGUI label text: the text between tags has its entities decoded, br
 * becomes a newline, font and a open a [rrggbb] color that their closing tags end with [-]. Each
 * link and each image becomes a child object kept in parts_, and every redraw destroys those
 * before building new ones. Update compares html with the last drawn string, so assigning a new
 * html redraws it on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

// Shows a small html text with a label: <br>, <font color=#rrggbb>, <a href=url> and
// <img src=sprite> (a sprite of the atlas). A tap on a link sends onLinkClicked(link object) to
// this object; the link object holds an NGUILinkText.
public class NGUIHTML : MonoBehaviour
{
	private const string IMAGE_SPACE = "    ";

	public string html = string.Empty;
	public UILabel label;
	public UIAtlas atlas;
	public Color linkColor = new Color(0.25f, 0.6f, 1f);

	private string drawnHtml_;
	private List<GameObject> parts_ = new List<GameObject>();

	/// <summary>
	/// Captures an optional slash, the tag name and the rest; tags other than br, font, a and img
	/// are dropped with no output.
	/// </summary>
	private static Regex tagRegex_ = new Regex(@"<\s*(/?)\s*([a-zA-Z]+)([^>]*)>");
	/// <summary>
	/// The value may be double-quoted, single-quoted or bare up to whitespace or '&gt;'.
	/// </summary>
	private static Regex attrRegex_ = new Regex(@"([a-zA-Z]+)\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)");

	void Start()
	{
		Redraw();
	}

	void Update()
	{
		if (html != drawnHtml_)
		{
			Redraw();
		}
	}

	public void Redraw()
	{
		drawnHtml_ = html;
		// Without this, each redraw would pile new links and images on top of the old ones.
		foreach (GameObject part in parts_)
		{
			if (part != null)
			{
				part.transform.parent = null;
				Destroy(part);
			}
		}
		parts_.Clear();

		if (label == null)
		{
			return;
		}

		string source = html ?? string.Empty;
		StringBuilder text = new StringBuilder();
		int pos = 0;
		foreach (Match match in tagRegex_.Matches(source))
		{
			// Text from the end of the previous tag to the start of this one.
			text.Append(Decode(source.Substring(pos, match.Index - pos)));
			pos = match.Index + match.Length;

			bool isClose = match.Groups[1].Value == "/";
			string tag = match.Groups[2].Value.ToLower();
			Dictionary<string, string> attrs = ParseAttrs(match.Groups[3].Value);
			switch (tag)
			{
			case "br":
				text.Append('\n');
				break;
			case "font":
				if (isClose)
				{
					text.Append("[-]");
				}
				else
				{
					text.Append("[" + GetColorCode(attrs) + "]");
				}
				break;
			case "a":
				if (isClose)
				{
					text.Append("[-]");
				}
				else
				{
					text.Append("[" + NGUITools.EncodeColor(linkColor) + "]");
					string href;
					if (attrs.TryGetValue("href", out href))
					{
						AddLink(href);
					}
				}
				break;
			case "img":
				string src;
				// An img with no src adds neither a sprite nor space.
				if (attrs.TryGetValue("src", out src))
				{
					AddImage(src, text.ToString());
					// Four spaces keep room in the text where the sprite is drawn.
					text.Append(IMAGE_SPACE);
				}
				break;
			}
		}
		// The text after the last tag, or the whole string when it has no tags.
		text.Append(Decode(source.Substring(pos)));

		label.text = text.ToString();
	}

	private void AddLink(string href)
	{
		GameObject link = NGUITools.AddChild(gameObject);
		link.name = "link";
		// The link object sits at the label's local position.
		link.transform.localPosition = label.transform.localPosition;
		link.AddComponent<BoxCollider>();
		link.AddComponent<NGUILinkText>().linkText = href;
		UIEventListener.Get(link).onClick = OnClickLink;
		parts_.Add(link);
	}

	private void AddImage(string spriteName, string textBefore)
	{
		GameObject image = NGUITools.AddChild(gameObject);
		image.name = "img";
		UISprite sprite = image.AddComponent<UISprite>();
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();

		// after the last line of the text before it
		string lastLine = textBefore.Substring(textBefore.LastIndexOf('\n') + 1);
		// For textBefore "ab\ncd": lastLine is "cd" and lines is "ab\n".
		string lines = textBefore.Substring(0, textBefore.Length - lastLine.Length);
		Vector3 scale = label.transform.localScale;
		float x = MeasureWidth(lastLine) * scale.x;
		// "ab\n" splits into two pieces, so y is 1 line times scale.y; no newline gives 0.
		float y = (lines.Length == 0 ? 0 : lines.Split('\n').Length - 1) * scale.y;
		Vector3 origin = label.transform.localPosition;
		image.transform.localPosition = new Vector3(origin.x + x, origin.y - y, origin.z - 1f);
		parts_.Add(image);
	}

	private float MeasureWidth(string line)
	{
		// Temporarily swaps the label's text to read the line's unscaled width, then restores it,
		// which is why callers multiply by the scale.
		string saved = label.text;
		label.text = line;
		float width = label.relativeSize.x;
		label.text = saved;
		return width;
	}

	private void OnClickLink(GameObject go)
	{
		// Sent to this object's components with the tapped link object.
		SendMessage("onLinkClicked", go, SendMessageOptions.DontRequireReceiver);
	}

	private static Dictionary<string, string> ParseAttrs(string attrText)
	{
		Dictionary<string, string> attrs = new Dictionary<string, string>();
		foreach (Match match in attrRegex_.Matches(attrText))
		{
			// Names are lowercased and quotes trimmed; a repeated attribute keeps its last value.
			attrs[match.Groups[1].Value.ToLower()] = match.Groups[2].Value.Trim('"', '\'');
		}
		return attrs;
	}

	private static string GetColorCode(Dictionary<string, string> attrs)
	{
		string color;
		if (attrs.TryGetValue("color", out color))
		{
			// "#ff0000" gives "ff0000"; a short form such as "#f00" falls back to white.
			color = color.TrimStart('#');
			if (color.Length == 6)
			{
				return color;
			}
		}
		return "FFFFFF";
	}

	private static string Decode(string text)
	{
		// &amp; is replaced last, so "&amp;lt;" ends as "&lt;" and not as "<".
		return text.Replace("&nbsp;", " ").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&amp;", "&");
	}
}
