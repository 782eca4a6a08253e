/*
 * Pushes HTML into the NGUIHTML component on the same object, either directly through SetHtml or
 * by setting isRedraw, which makes the next Update apply defaultHtml once.
 */
using UnityEngine;

public class BJHtml:MonoBehaviour{
    private NGUIHTML html_;

    public string defaultHtml;

    public bool isRedraw = false;

    public void Awake(){
        html_ = GetComponent<NGUIHTML>();
    }

    public void SetHtml(string html){
        html_.html = html;
    }

    public void Update(){
        if(isRedraw){
            SetHtml(defaultHtml);
            isRedraw = false;
        }
    }

    /// <summary>
    /// Senders without an NGUILinkText are ignored; otherwise their linkText is opened with
    /// Application.OpenURL.
    /// </summary>
    public void onLinkClicked(GameObject senderGo){
        NGUILinkText html = senderGo.GetComponent<NGUILinkText>();
        if(html != null){
            Debug.Log(html.linkText);
            Application.OpenURL(html.linkText);
        }
    }
}
