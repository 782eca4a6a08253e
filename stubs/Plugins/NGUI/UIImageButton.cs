// Stand-in for the NGUI plug-in: a button that swaps its sprite on hover and press; disabled turns its collider off.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    public bool isEnabled
    {
        get
        {
            Collider col = collider;
            return col != null && col.enabled;
        }
        set
        {
            Collider col = collider;
            if (col != null && col.enabled != value)
            {
                col.enabled = value;
                UpdateImage();
            }
        }
    }

    void Awake()
    {
        if (target == null)
        {
            target = GetComponentInChildren<UISprite>();
        }
    }

    void OnEnable()
    {
        UpdateImage();
    }

    void UpdateImage()
    {
        if (target != null)
        {
            SetSprite(isEnabled ? normalSprite : disabledSprite);
        }
    }

    void OnHover(bool isOver)
    {
        if (isEnabled && target != null)
        {
            SetSprite(isOver ? hoverSprite : normalSprite);
        }
    }

    void OnPress(bool pressed)
    {
        if (isEnabled && target != null)
        {
            SetSprite(pressed ? pressedSprite : normalSprite);
        }
    }

    void SetSprite(string name)
    {
        // An empty or null name keeps the current sprite here; NGUI's button assigns the state's
        // name to the sprite as it is.
        if (!string.IsNullOrEmpty(name))
        {
            target.spriteName = name;
            target.MakePixelPerfect();
        }
    }
}
