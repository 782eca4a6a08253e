/*
 * Swaps a sprite between normal and pressed images on press, for two pairs: the base pair and the
 * extend pair. OnPress changes the sprite only when its current name belongs to one of the pairs,
 * and does nothing while the component is disabled.
 */
using UnityEngine;

public class UIExtendButtonPressed : MonoBehaviour
{
    public UISprite uiSprite;
    public string originSpriteName;
    public string pressedSprieName;

    // normal sprite
    public string extendOriginSpriteName;

    // pressed sprite
    public string extendPressedSpriteName;

    // the sprite will move to.
    public string extendSpriteName;
    
    public UIExtendButtonPressed()
    {
    }


    public void Start()
    {
        // Overwrites any inspector value with the sprite's name at start.
        originSpriteName = uiSprite.spriteName;
    }

    // ui callback
    public void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (uiSprite.spriteName == originSpriteName || uiSprite.spriteName == pressedSprieName)
            {
                // For example, while the sprite shows originSpriteName, a press switches it to
                // pressedSprieName and the release switches it back.
                NGUIUtility.SetSprite(isPressed ? pressedSprieName : originSpriteName, uiSprite.transform);
            }

            if (uiSprite.spriteName == extendOriginSpriteName || uiSprite.spriteName == extendPressedSpriteName)
            {
                NGUIUtility.SetSprite(isPressed ? extendPressedSpriteName : extendOriginSpriteName, uiSprite.transform);
            }
        }
    }
}
