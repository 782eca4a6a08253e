/*
 * Lets the user spin the shown ship by dragging, sends a click message when the ship is released
 * without a drag, and turns the ship on its own when idle. Update turns finger or mouse input into
 * Began, Moved and Ended calls, with the mouse using touch id 0, and then advances the state. The
 * states are touching (no auto spin), delayRotate (waiting delayTime_ seconds after release) and
 * rotate (spinning a little every frame). Only one touch is followed at a time. UIShipContainer
 * swaps the ship through the SelectNewShip message.
 */
using UnityEngine;

public class SuitShipRotate : MonoBehaviour {
    /// <summary>
    /// The touch being followed, holding its last position. Null means no touch is active.
    /// </summary>
    protected TouchPosition touch_;
    protected GameObject selectObject_;
    protected Vector2 position_;

    public GameObject shipObject_;
    public GameObject target_;
    public string clickFunctionName_;

    public enum RotateState
    {
        rotate = 0,
        delayRotate = 1,
        touching = 2,
    }

    public RotateState state_;
    private float delayStartTime_;
    private bool dragged_;
    public float selfRotateSpeed_ = 1.0f;
    public float delayTime_ = 5.0f;
    public float rotateSpeed = 1.0f;
    /// <summary>
    /// The axis turned by horizontal drag. With rotateSpeed 1, a drag of 10 pixels to the right
    /// calls Rotate((0,0,-10)), which is 10 degrees about the local z axis.
    /// </summary>
    public Vector3 up = new Vector3(0, 0, -1);
    public Vector3 left = new Vector3(0, 0, 0);

    public void SelectNewShip(GameObject shipObject)
    {
        shipObject_ = shipObject;
    }

    public void OnTouchSelfBegan(TouchPosition touch)
    {
        // While one touch is held, any other touch that begins is ignored.
        if (touch_ != null) 
        {
            return;
        }

        GameObject selectObject = SelectObject(touch.pos);
        if (selectObject != null)
        {
            // A hit on this object or on the ship both start a drag, and in either case the ship
            // is what rotates.
            if (selectObject == gameObject || selectObject == shipObject_)
            {
                touch_ = touch;
                selectObject_ = shipObject_;
                state_ = RotateState.touching;
                dragged_ = false;
            }
        }
    }

    public void OnTouchSelfEnded(TouchPosition touch)
    {
        if (touch_ != null && touch_.touchID == touch.touchID)
        {
            touch_ = null;
            // The idle delay counts from this release.
            delayStartTime_ = Time.time;

            // Only a release without any drag movement sends the click message.
            if (state_ == RotateState.touching && !dragged_ && target_ != null)
            {
                Debug.Log(target_.name + " send message now " + clickFunctionName_);
                target_.SendMessage(clickFunctionName_, shipObject_, SendMessageOptions.DontRequireReceiver);
            }

            // Every release, click or drag, leads to the delay before auto rotation starts again.
            state_ = RotateState.delayRotate;
        }
    }

    public void OnTouchSelfMoved(TouchPosition touch)
    {
        if (touch_ == null)
        {
            return;
        }

        if (touch_.touchID != touch.touchID)
        {
            return;
        }


        // The delta is measured from the last stored position, and touch_ is replaced below so
        // each move adds only its own step. Example: (100,50) to (110,48) gives (10,-2).
        Vector3 distance = (touch.pos - touch_.pos) * rotateSpeed;
        if (distance != Vector3.zero)
        {
            dragged_ = true;
        }
        selectObject_.transform.Rotate(up * distance.x);
        selectObject_.transform.Rotate(left * distance.y);
        touch_ = touch;
    }

    protected GameObject SelectObject(Vector2 pos)
    {
        // Casts from the UI camera with no distance limit and returns the object of the first
        // collider hit.
        Ray ray = UIManager.GetInstance().GetUICamera().camera.ScreenPointToRay(pos);
        RaycastHit hitInfo;	
        if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
        {
            return hitInfo.transform.gameObject;
        }

        return null;
    }

	// Update is called once per frame
	public void Update () {
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            // Canceled is treated like Ended, so a lost finger still frees touch_ and starts the
            // delay.
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch myTouch = Input.GetTouch(i);
                switch (myTouch.phase)
                {
                    case TouchPhase.Began:
                        OnTouchSelfBegan(new TouchPosition(myTouch.fingerId, myTouch.position));
                        break;

                    case TouchPhase.Moved:
                        OnTouchSelfMoved(new TouchPosition(myTouch.fingerId, myTouch.position));
                        break;

                    case TouchPhase.Ended:
                        OnTouchSelfEnded(new TouchPosition(myTouch.fingerId, myTouch.position));
                        break;

                    case TouchPhase.Canceled:
                        OnTouchSelfEnded(new TouchPosition(myTouch.fingerId, myTouch.position));
                        break;

				    default:
					    break;
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {		
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;
            OnTouchSelfBegan(new TouchPosition(0, position_));
        }
        else if (Input.GetMouseButton(0))
        {
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;
            OnTouchSelfMoved(new TouchPosition(0, position_));
        }
        else if (Input.GetMouseButtonUp(0))
        {
            position_.x = Input.mousePosition.x;
            position_.y = Input.mousePosition.y;
            OnTouchSelfEnded(new TouchPosition(0, position_));
        }

        switch (state_)
        {
            case RotateState.rotate:
                // Without a ship there is nothing to spin, so Update exits here.
                if (shipObject_ == null)
                {
                    return;
                }
                shipObject_.transform.Rotate(up * selfRotateSpeed_);
                shipObject_.transform.Rotate(left * selfRotateSpeed_);
                break;

            case RotateState.delayRotate:
                // Example: with delayTime_ 5, a release at 12.0 s starts auto rotation on the
                // first frame after 17.0 s.
                if (Time.time - delayStartTime_ > delayTime_)
                {
                    state_ = RotateState.rotate;
                }

                break;

            case RotateState.touching:
                break;

            default:
                
                break;
        }
	}
}
