/*
 * Null-tolerant helpers for NGUI widgets: each setter looks up a component on the given transform
 * and does nothing when that component is absent. The sprite and atlas overloads all end in one
 * private SetSprite, which assigns the name, optionally makes the sprite pixel perfect and marks
 * it changed. Atlases come from LoadAtlas, which yields null for a missing resource. The class
 * also reparents objects while keeping their local placement, and replaces one axis of a vector.
 */
using UnityEngine;

public static class NGUIUtility
{
	public const string SPRITE_TAB_NORMAL = "tab_normal";
	public const string SPRITE_TAB_SELECTED = "tab_selected";

	public static void SetLabelText(string text, Transform trans)
	{
		UILabel label = trans.GetComponent<UILabel>();
		if (label == null)
		{
			return;
		}
		label.text = text;
	}

	public static void SetLabelColor(Color color, Transform trans)
	{
		UILabel label = trans.GetComponent<UILabel>();
		if (label == null)
		{
			return;
		}
		label.color = color;
	}

	public static void SetLabelEffect(UILabel.Effect effect, Transform trans)
	{
		UILabel label = trans.GetComponent<UILabel>();
		if (label == null)
		{
			return;
		}
		label.effectStyle = effect;
	}

	public static void SetWidgetColor(Color color, Transform trans)
	{
		UIWidget widget = trans.GetComponent<UIWidget>();
		if (widget == null)
		{
			return;
		}
		widget.color = color;
	}

	public static string GetTextWithColor(Color color, string text)
	{
		// The result is the hex code from EncodeColor in brackets, then the text, then [-], which
		// returns the label to its previous colour.
		return "[" + NGUITools.EncodeColor(color) + "]" + text + "[-]";
	}

	public static void SetSprite(string spriteName, Transform trans)
	{
		SetSprite(spriteName, trans, false);
	}

	public static void SetSprite(string spriteName, Transform trans, bool isPixelPerfect)
	{
		// The transform must not be null, but a missing UISprite is fine because the private
		// overload returns on null.
		SetSprite(spriteName, trans.GetComponent<UISprite>(), isPixelPerfect);
	}

	public static void SetSprite(string spriteName, UISprite sprite)
	{
		SetSprite(spriteName, sprite, false);
	}

	/// <summary>
	/// MarkAsChanged runs after any pixel-perfect resize so that the widget is rebuilt with both
	/// the new name and the new size.
	/// </summary>
	private static void SetSprite(string spriteName, UISprite sprite, bool isPixelPerfect)
	{
		if (sprite == null)
		{
			return;
		}

		sprite.spriteName = spriteName;
		if (isPixelPerfect)
		{
			sprite.MakePixelPerfect();
		}
		sprite.MarkAsChanged();
	}

	public static void SetAtlas(string atlasPath, Transform trans, string spriteName)
	{
		SetAtlas(atlasPath, trans, spriteName, false);
	}

	public static void SetAtlas(string atlasPath, Transform trans, string spriteName, bool isPixelPerfect)
	{
		SetAtlas(LoadAtlas(atlasPath), trans, spriteName, isPixelPerfect);
	}

	/// <summary>
	/// A null atlas, for example from a failed LoadAtlas, is still assigned.
	/// </summary>
	public static void SetAtlas(UIAtlas atlas, Transform trans, string spriteName, bool isPixelPerfect)
	{
		UISprite sprite = trans.GetComponent<UISprite>();
		if (sprite == null)
		{
			return;
		}

		// The atlas is set before the name so that the name is looked up in the new atlas.
		sprite.atlas = atlas;
		SetSprite(spriteName, sprite, isPixelPerfect);
	}

	/// <summary>
	/// An existing UISprite is reused, and the sprite is always made pixel perfect.
	/// </summary>
	public static UISprite AddSprite(GameObject go, string atlasPath, string spriteName)
	{
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite == null)
		{
			sprite = go.AddComponent<UISprite>();
		}

		sprite.atlas = LoadAtlas(atlasPath);
		SetSprite(spriteName, sprite, true);
		return sprite;
	}

	public static void RefreshSprite(UISprite sprite)
	{
		if (sprite == null)
		{
			return;
		}

		// a sprite fresh from a prefab shows after its name is assigned again
		string spriteName = sprite.spriteName;
		sprite.spriteName = spriteName;
		sprite.MarkAsChanged();
	}

	public static void RemoveBoxCollider(Transform trans)
	{
		BoxCollider collider = trans.GetComponent<BoxCollider>();
		if (collider != null)
		{
			// Destroy takes effect at the end of the frame, so the collider still exists for the
			// rest of this one.
			Object.Destroy(collider);
		}
	}

	public static void SetParent(GameObject child, GameObject parent)
	{
		Transform trans = child.transform;
		// Setting Transform.parent keeps the world placement by rewriting these local values, so
		// they are saved first.
		Vector3 pos = trans.localPosition;
		Quaternion rot = trans.localRotation;
		Vector3 scale = trans.localScale;

		// the prefab's local placement is kept under the new parent
		trans.parent = parent.transform;
		trans.localPosition = pos;
		trans.localRotation = rot;
		trans.localScale = scale;
		// The child takes the parent's layer, so layer-based rendering treats it like the parent.
		child.layer = parent.layer;
	}

	/// <summary>
	/// Vector3 is a struct, so a modified copy is returned. For example, (1,2,3) with z and -1
	/// gives (1,2,-1); any other flag returns the vector unchanged.
	/// </summary>
	public static Vector3 GetRefineVec(Vector3 vec, Vector3Flag flag, float val)
	{
		switch (flag)
		{
		case Vector3Flag.x:
			vec.x = val;
			break;
		case Vector3Flag.y:
			vec.y = val;
			break;
		case Vector3Flag.z:
			vec.z = val;
			break;
		}
		return vec;
	}

	/// <summary>
	/// This returns null if the path has no GameObject, and also if the object found has no
	/// UIAtlas.
	/// </summary>
	private static UIAtlas LoadAtlas(string atlasPath)
	{
		GameObject atlasObj = Resources.Load(atlasPath, typeof(GameObject)) as GameObject;
		if (atlasObj == null)
		{
			return null;
		}
		return atlasObj.GetComponent<UIAtlas>();
	}
}
