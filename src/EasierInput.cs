/*
 * Turns touches on Android and iOS, or the left mouse button elsewhere, into OnPress and OnClick
 * messages sent to the object under the pointer. Update feeds each input phase into the
 * OnTouchSelf methods, which follow a single active touch in touch_ and the pressed object in
 * selectObject_. A press raycasts from camera_. Moving too far in one step cancels the pending
 * click. A release sends OnPress(false) and OnClick only if the object is still selected.
 */
using UnityEngine;

public class EasierInput : MonoBehaviour
{
	public Transform 		camera_;
	
	/// <summary>
	/// Holds the touch being tracked, or null when no press is in progress.
	/// </summary>
	protected TouchInfo 	touch_;
	protected Vector2 		position_;
	protected GameObject 	selectObject_ = null;

    public float            moveMaxOffset_ = 1.0f;

    public EasierInput()
    {
    }

    public void OnTouchSelfBegan(TouchInfo touch)
    { 
		// Any other finger that lands while one is already tracked is ignored.
		if(touch_ != null)
		{
			return;
		}
		
		GameObject go = SelectObject(touch.pos);
		
		// Presses that hit nothing are not tracked, so the move and end events that follow them
		// are ignored as well.
		if(go != null)
		{
			touch_ = touch;

            selectObject_ = go;
            selectObject_.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
    }

    public void OnTouchSelfMoved(TouchInfo touch)
    {
        if(touch_ == null)
		{
			return;
		}
		
		// Only the tracked finger counts.
		if(touch_.touchID != touch.touchID)
		{
			return;
		}

        // The distance is measured from the previous move, not from the press, and it is squared:
        // with the default 1.0, a 2-pixel jump (4 > 1) cancels, while steady 1-pixel steps never
        // cancel. A cancelled press also gets no OnPress(false).
        if ((touch.pos - touch_.pos).sqrMagnitude > moveMaxOffset_)
        {
            selectObject_ = null;
        }

		touch_ = touch;

    }

    public void OnTouchSelfEnded(TouchInfo touch)
    { 
		// Tracking is cleared before the messages are sent, so a receiver can start a new press
		// right away.
		if(touch_ != null && touch_.touchID == touch.touchID)
		{
			touch_ = null;
		}
		else
		{
			return;
		}
        
		if(selectObject_ != null)
        {
		    selectObject_.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            selectObject_.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            selectObject_ = null;
		}	
    }
	
	protected GameObject SelectObject(Vector2 pos)
	{
		// camera_ must be assigned and must carry a Camera. RaycastHit.transform is the
		// Rigidbody's transform when the hit collider has one, so that object receives the
		// messages.
		Ray ray = camera_.camera.ScreenPointToRay(pos);
		RaycastHit hitInfo;
		if(Physics.Raycast(ray, out hitInfo) )
		{
			return hitInfo.transform.gameObject;
		}
		
		return null;
	}

    public void Update()
    {
        // On touch platforms the method returns after this loop, so the mouse is never read there;
        // Stationary phases produce no event.
        if (Application.platform == RuntimePlatform.Android
            || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch t = Input.GetTouch(i);

                switch (t.phase)
                {
                    case TouchPhase.Began:
                        OnTouchSelfBegan(new TouchInfo(t.fingerId, t.position));
                        break;
                    case TouchPhase.Moved:
                        OnTouchSelfMoved(new TouchInfo(t.fingerId, t.position));
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        OnTouchSelfEnded(new TouchInfo(t.fingerId, t.position));
                        break;
                    default:
                        break;
                }
            }

            return;
        }
        {
            // The mouse always uses finger id 0. The Down check comes first, so the press frame
            // does not also send a move.
            if (Input.GetMouseButtonDown(0))
            {
                position_.x = Input.mousePosition.x;
                position_.y = Input.mousePosition.y;
                OnTouchSelfBegan(new TouchInfo(0, position_));
            }
            else if (Input.GetMouseButton(0))
            {
                position_.x = Input.mousePosition.x;
                position_.y = Input.mousePosition.y;
                OnTouchSelfMoved(new TouchInfo(0, position_));
            }
            else if (Input.GetMouseButtonUp(0))
            {
                position_.x = Input.mousePosition.x;
                position_.y = Input.mousePosition.y;
                OnTouchSelfEnded(new TouchInfo(0, position_));
            }
        }
    }
}
