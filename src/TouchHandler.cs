/*
 * Detects taps on this object's collider and opens the matching star level. Update turns touches
 * into begin and end events; on platforms other than iPhone and Android it uses the left mouse
 * button. A begin whose raycast hits this object claims the touch and sets state_, and later in
 * the same Update OnSelectNode runs once. OnSelectNode uses DivineManager's touch-star flag as a
 * lock.
 */
using UnityEngine;

public class TouchHandler : MonoBehaviour 
{
    public enum StarState
    {
        none=0,
        touching =1
    } 
    private GameObject selectObject_;//current touch ball，null不存在
    private Vector2 position_;
    private TouchPosition touch_;//null不存在

	private MapStarController mapStarController_;

	/// <summary>
	/// Set by a claimed touch begin and cleared by Update right after OnSelectNode runs, so each
	/// tap selects only once.
	/// </summary>
	public StarState state_ = StarState.none;

    public GameObject GetSelectBall()
    {
        return selectObject_;
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer|| Application.platform == RuntimePlatform.Android)
        {
            /* 遍历触摸点*/
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        this.OnTouchSelfBegan(new TouchPosition(t.fingerId, t.position));
                        break;
                    case TouchPhase.Ended:
                        this.OnTouchSelfEnded(new TouchPosition(t.fingerId, t.position));
                        break;
                    case TouchPhase.Canceled:
                        this.OnTouchSelfEnded(new TouchPosition(t.fingerId, t.position));
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                position_.x = Input.mousePosition.x;
                position_.y = Input.mousePosition.y;
                // The mouse always uses touch id 0, so button up releases what button down
                // claimed.
                this.OnTouchSelfBegan(new TouchPosition(0, position_));               
            }
            else if (Input.GetMouseButtonUp(0))
            {
                position_.x = Input.mousePosition.x;
                position_.y = Input.mousePosition.y;
                this.OnTouchSelfEnded(new TouchPosition(0, position_));
            }
            else if (Input.GetMouseButton(0))
            {
                position_.x = Input.mousePosition.x;
                position_.y = Input.mousePosition.y;
            }        
        }

        // Runs after the input pass, so selection happens in the same frame as the touch begin.
        if (state_ == StarState.touching)
        {
            this.OnSelectNode(selectObject_);
            state_ = StarState.none;
        }
    }

    /* 判断自己有没有被点击 */
    private GameObject SelectObject(Vector3 pos)
    {
		//调用这个方法才能相交星球
		Ray ray = UIManager.GetInstance().GetUICamera().camera.ScreenPointToRay(pos);
		RaycastHit info;
		/* 碰撞到了自己 */
		if (Physics.Raycast (ray, out info, float.PositiveInfinity)) {
			// Only the nearest collider is returned, so any collider in front blocks this object.
			return info.transform.gameObject;
		}
		return null;
    }

    private void OnTouchSelfBegan(TouchPosition touch)
    {
        if (touch_ != null)
        {/* 有点中，不处理 */
            return;
        }

		/* 绑定选择 */
        selectObject_ = this.SelectObject(touch.pos);
        // selectObject_ is replaced on every begin, but the touch is claimed only when the hit is
        // this object; otherwise touch_ stays null.
        if(selectObject_ != null && selectObject_ == this.gameObject)
        {
            touch_ = touch;
			state_ = StarState.touching;
        }
    }

    private void OnTouchSelfEnded(TouchPosition touch)
    {
        // Ends from other fingers are ignored, so lifting a second finger does not release the
        // claimed touch.
        if (touch_ != null && touch_.touchID == touch.touchID)
        {/* 同一个touch id才置空 */
            touch_ = null;
        }
    }

    public void OnSelectNode(GameObject levelNode)
    {
        // While the flag is set, further taps are ignored. Each rejection below clears it again,
        // but after a controller is created this method leaves it set.
        if (DivineManager.GetInstance().GetIsTouchStar())
        {/* 正在点中完ball */
            return;
        }

        DivineManager.GetInstance().SetTouchStar(true);

        StarConfig starConfig = DivineManager.GetInstance().GetStarWithGameObjectId(levelNode.name);
        if (starConfig == null)
        {
            DivineManager.GetInstance().SetTouchStar(false);
            return;
        }

        // Example: with the player at star 5, tapping star 3 shows the completed tip, star 7 shows
        // the locked tip, and only star 5 opens a level; any type other than normal or elite opens
        // the boss controller.
        if (starConfig.GetStarId() < PlayerInfo.GetInstance().GetStarId())
        {/* 点的是已经完成的ball */
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_lock_success.ToString()));
            DivineManager.GetInstance().SetTouchStar(false);
            return;
        }

        if (starConfig.GetStarId() > PlayerInfo.GetInstance().GetStarId())
        {/* 点的超前球 */
            WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_lock_level.ToString()));
            DivineManager.GetInstance().SetTouchStar(false);
            return;
        }
       
        if (starConfig.GetLevelType() == LevelType.normal)
        {
            NormalStarController.Create(starConfig);
        }
        else if (starConfig.GetLevelType() == LevelType.elite)
        {
            EliteStarController.Create(starConfig);
        }
        else
        {
            BossStarController.Create(starConfig);
        }
    }
}
