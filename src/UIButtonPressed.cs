/*
 * Shows the pressed sprite while the button is held, and on release restores the sprite name
 * captured in Start.
 */
using UnityEngine;

public class UIButtonPressed : MonoBehaviour
{
	public UISprite uiSprite;
	public string originSpriteName;
	public string pressedSpriteName;

	public void Start()
	{
		// Start overwrites any originSpriteName set beforehand.
		originSpriteName = uiSprite.spriteName;
	}

	// ui callback; a disabled button keeps its sprite
	public void OnPress(bool isPressed)
	{
		if (!enabled)
		{
			return;
		}

		NGUIUtility.SetSprite(isPressed ? pressedSpriteName : originSpriteName, uiSprite.transform);
	}
}
