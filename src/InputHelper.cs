/*
 * Tweens this object toward upTrans while the attached UIInput reports an IME selection, and back
 * to its first recorded position when the selection ends.
 */
using UnityEngine;
using Holoville.HOTween;

public class InputHelper : MonoBehaviour
{
    public UIInput uiInput;
    public Transform upTrans;
    public float moveTime = 0.5f;
    /// <summary>
    /// Each component equal to 1 copies that axis from upTrans, and any other value keeps the
    /// origin's coordinate, so (0, 1, 0) moves the object only vertically.
    /// </summary>
    public Vector3 mask = new Vector3(0, 1, 0);
    public bool isIgnorePc;

    private Vector3 originPos_;
    private bool isMoved_;
    private bool isFetchOrigin_;
    
    public void Start()
    {
        uiInput.SetImeEventName(gameObject, "OnImeEvent");
        isMoved_ = false;
    }

    public void OnImeEvent(bool isSelected)
    {
        // An event for the state already applied is ignored, so the tween is not restarted.
        if(isMoved_ == isSelected)
        {
            return;
        }

        // With isIgnorePc set, the object moves only on iPhone, Android and WP8 players.
        if(isIgnorePc)
        {
            if(Application.platform != RuntimePlatform.IPhonePlayer 
                && Application.platform != RuntimePlatform.Android
                && Application.platform != RuntimePlatform.WP8Player)
            {
                return;
            }
        }
        // The origin is captured once, at the first event that passes the checks above, and is
        // reused for every later return.
        if(!isFetchOrigin_)
        {
            originPos_ = transform.position;
            isFetchOrigin_ = true;
        }

        if(isSelected)
        {
            Vector3 targetPos = originPos_;
            if(mask.x == 1)
            {
                targetPos.x = upTrans.position.x;
            }

            if(mask.y == 1)
            {
                targetPos.y = upTrans.position.y;
            }
            
            if(mask.z == 1)
            {
                targetPos.z = upTrans.position.z;
            }
            HOTween.To(transform, moveTime, new TweenParms().Prop("position", targetPos)).Play();
        }
        else
        {
            HOTween.To(transform, moveTime, new TweenParms().Prop("position", originPos_)).Play();
        }

        isMoved_ = isSelected;
    }
}
