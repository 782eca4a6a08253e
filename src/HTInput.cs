/*
 * Turns touch input on Android and iOS, or left mouse button input on other platforms, into began,
 * moved and ended messages sent through SendMessage to this GameObject, each carrying a TouchInfo
 * with a finger id and a screen position. Each press is first tested with CheckUIEvents. A press
 * that lands on the gui layer, or that happens while UIManager masks input, is not reported, and
 * on touch devices its later phases are dropped too. Mouse input is reported as finger 0 and
 * tracked through isDown_ and position_.
 */
using UnityEngine;
using System.Collections.Generic;

public class HTInput : MonoBehaviour
{
    /// <summary>
    /// Method names invoked on this GameObject's components; because of DontRequireReceiver, having
    /// no receiver is not an error.
    /// </summary>
    public string touchBeganName = "OnTouchBegan";
    public string touchMovedName = "OnTouchMoved";
    public string touchEndedName = "OnTouchEnded";
    
    private Vector2 position_;
    private bool isMask_;
    private bool isDown_;
    /// <summary>
    /// Finger ids of touches that began over UI; each id is added at Began and removed at Ended or
    /// Canceled, so a later touch can reuse it.
    /// </summary>
    private List<int> ignoreTouchList_ = new List<int>();
    
    public void Start()
    {

    }

    public void Update()
    {
        // While masked, a mouse press in progress is forgotten, so no ended message follows it.
        if(isMask_)
        {
            isDown_ = false;
            return;
        }
        
        if(Application.platform == RuntimePlatform.Android 
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                switch(touch.phase)
                {
                    case TouchPhase.Began:
                    {
                        // A touch swallowed by UI gets no began message, and its id is stored so
                        // that its moved and ended phases are dropped as well.
                        if(CheckUIEvents(touch.position))
                        ignoreTouchList_.Add(touch.fingerId);
                        
                        else
                        gameObject.SendMessage(touchBeganName, new TouchInfo(touch.fingerId,touch.position), SendMessageOptions.DontRequireReceiver);
                    }break;
                    
                    case TouchPhase.Moved:
                    {
                        if(!ignoreTouchList_.Contains(touch.fingerId))
                        gameObject.SendMessage(touchMovedName, new TouchInfo(touch.fingerId,touch.position), SendMessageOptions.DontRequireReceiver);
                    }break;
                    
                    case TouchPhase.Ended:
                    {
                        if(!ignoreTouchList_.Contains(touch.fingerId))
                        {
                            gameObject.SendMessage(touchEndedName, new TouchInfo(touch.fingerId,touch.position), SendMessageOptions.DontRequireReceiver);
                        }
                        else
                        {
                            ignoreTouchList_.Remove(touch.fingerId);
                        }
                    }break;
                    
                    // A canceled touch is reported through the same ended message as a normal
                    // release.
                    case TouchPhase.Canceled:
                    {
                        if(!ignoreTouchList_.Contains(touch.fingerId))
                        {
                            gameObject.SendMessage(touchEndedName, new TouchInfo(touch.fingerId,touch.position), SendMessageOptions.DontRequireReceiver);
                        }   
                        else
                        {
                            ignoreTouchList_.Remove(touch.fingerId);
                        }
                    }break;
                }
            }
        }
        else
        {
            // A press that hits UI leaves isDown_ false, so its drag and release are ignored as
            // well.
            if (Input.GetMouseButtonDown(0) && !isDown_) {
                position_.x = Input.mousePosition.x;
                position_.y = Input.mousePosition.y;
                if (!CheckUIEvents(position_))
                {
                    isDown_ = true;
                    gameObject.SendMessage(touchBeganName, new TouchInfo(0, position_), SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (Input.GetMouseButton(0) && isDown_) {
                // Moved is sent only when the pointer changed position: holding still at (100,
                // 200) sends nothing, and moving to (101, 200) sends one message.
                if(position_.x != Input.mousePosition.x
                    || position_.y != Input.mousePosition.y)
                {
                    position_.x = Input.mousePosition.x;
                    position_.y = Input.mousePosition.y;
                    gameObject.SendMessage(touchMovedName, new TouchInfo(0,position_), SendMessageOptions.DontRequireReceiver);
                }
            }

            else if (Input.GetMouseButtonUp(0) && isDown_) {
                position_.x = Input.mousePosition.x;
                position_.y = Input.mousePosition.y;
                gameObject.SendMessage(touchEndedName, new TouchInfo(0,position_), SendMessageOptions.DontRequireReceiver);
                isDown_ = false;
            }
        }
    }

    /// <summary>
    /// Treats the point as taken by UI when input is masked globally, or when a ray from the camera
    /// rendering the "gui" layer hits a collider on that layer at any distance; with no such camera
    /// it returns false.
    /// </summary>
    public bool CheckUIEvents(Vector2 pos)
    {
        if(UIManager.GetInstance().GetIsMaskInput())
        {
            return true;
        }
        Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("gui"));
      
        if(cam)
        {
            var currentWP = cam.ScreenPointToRay(pos);
            RaycastHit hit;
            
            if(Physics.Raycast(currentWP, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("gui")))
            {
                
                return true;
            }
        }
        return false;
    }
}
