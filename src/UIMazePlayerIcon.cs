/*
 * One sailor icon in the maze grid. SetContent fills in the sprite, level and a name colored by
 * star rating. A click highlights the icon and raises the static OnSelectedEvent, which
 * UIMazePanel uses to track the selection and clear the old highlight. lastIcon is static, so it
 * is shared by every icon.
 */
using UnityEngine;

public class UIMazePlayerIcon : MonoBehaviour
{
    public UISprite sprSelected;
    public UISprite sprIcon;
    public UILabel labLv;
    public UILabel labName;
    public SailorInfo SailorData { get; set; }
    private string iconPath = string.Empty;
    public static GameObject lastIcon;
    public delegate void OnSelectedHandler(UIMazePlayerIcon sender);
    public static OnSelectedHandler OnSelectedEvent = null;

    void Awake()
    {
        if (null != sprSelected)
        {
            // The highlight starts hidden; only a click or a programmatic OnClickEventHandler call
            // shows it.
            sprSelected.gameObject.SetActive(false);
        }
        UIEventListener.Get(gameObject).onClick += OnClickEventHandler;
    }

    public void SetContent(SailorInfo data)
    {
        SailorData = data;
        sprIcon.spriteName = SailorData.GetIconImage();
        labLv.text = SailorData.GetLevel().ToString();
        labName.text = SailorData.GetLocalName();
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[SailorData.GetStar()], labName.gameObject.transform);
    }

    public void OnClickEventHandler(GameObject sender)
    {
        // A second click coming from the same GameObject is ignored. A null sender never matches
        // here, and it sets lastIcon to null, so calls from code always go through.
        if (null != lastIcon && lastIcon == sender)
        {
            return;
        }
        if (null != sprSelected)
        {
            sprSelected.gameObject.SetActive(true);
        }
        if (OnSelectedEvent != null)
        {
            OnSelectedEvent(this);
        }
        lastIcon = sender;
    }
}
