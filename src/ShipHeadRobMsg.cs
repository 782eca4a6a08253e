/*
 * Shows on the ship's head the latest raid that was fought off within the past day. It gives the
 * enemy's name and how long ago the raid was, plus their society badge and king marker when they
 * have a society. In own mode it registers RefreshRobMsg with RobManager and pulls local info. In
 * friend peep mode it reads the friend's stored raid summary once. Without a society, the content
 * block moves to a position shifted by offsetX.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipHeadRobMsg : MonoBehaviour
{
    public GameObject kingViewObj;
    public GameObject robMsgObj;
    public GameObject robBGObj;
    public GameObject offset;
    public float offsetX;
    public UILabel nameLabel;
    public LanguageBasicTextPair timeLabel;
    public UITexture badgeTex;
    private string SOCIETY_COLOR_FORMAT = "[e3a31b]{0}[-]●{1}";

    private Vector3 originOffsetVec;
    private Vector3 offsetVec;

	// Use this for initialization
	void Awake () 
    {
        // The original position is captured before any refresh moves the offset object; offsetVec
        // is that position shifted by offsetX along local z.
        originOffsetVec = offset.transform.localPosition;
        offsetVec = originOffsetVec + new Vector3(0, 0, offsetX);

        if (FriendManager.GetInstance().IsFriendPeepMode())
        {
            RefreshFriendRob();
        }
        else
        {
            // In own mode RefreshRobMsg runs when RobManager invokes this callback; Awake does not
            // call it directly.
            RobManager.GetInstance().SetShipHeadRobMsgCallback(this, new CSharpEventCallback(RefreshRobMsg));
            RobManager.GetInstance().PullLocalInfo(this, null);
        }
	}

    private void RefreshRobMsg()
    {
        Debug.Log("refresh the log info ");

        // Only the last entry of the defend-win log is used. An empty list, a null entry or an
        // entry older than a day hides the message.
        List<RobLogInfo>  logList  = RobManager.GetInstance().GetDefendWinRobLog();
        if (logList.Count <= 0)
        {
            this.robMsgObj.SetActive(false);
            return;
        }

        //有登陆日志，只显示最后一条登陆日志
        RobLogInfo log = logList[logList.Count - 1];
        if (log == null)
        {
            this.robMsgObj.SetActive(false);
            return;
        }

        //剩余登陆时间大于1天
        long timeLeft = GameManager.GetInstance().GetCurrentTime() - log.GetCreatedTime();
        if (timeLeft > 24 * 60 * 60 )
        {
            this.robMsgObj.SetActive(false);
            return;
        }

        //设置登陆信息
        robMsgObj.SetActive(true);
        {
            RobPlayerInfo enemeyInfo = log.GetEnemy();
            GUIHelpManager.GetInstance().SetName(enemeyInfo.GetUserName(), enemeyInfo.GetStar(), this.nameLabel.transform, false);
            timeLabel.Refresh(TimeUtility.GetTimeInfoText(log.GetCreatedTime(), GameManager.GetInstance().GetCurrentTime()));

            //设置位置
            SocietyInfo society = enemeyInfo.GetSociety();
            // With no society, the content takes the shifted position and both the badge and the
            // king marker are hidden.
            if (society == null)
            {
                offset.transform.localPosition = offsetVec;
                this.badgeTex.gameObject.SetActive(false);
                this.kingViewObj.SetActive(false);
            }
            else
            {
                offset.transform.localPosition = originOffsetVec;
                this.badgeTex.gameObject.SetActive(true);
                SailPartType badge = SailFactory.GetInstance().GetBadgePart(society.GetSocietyLogoID());
                // The badge texture path comes from the sail part for the society's logo id.
                this.badgeTex.mainTexture = (Texture)Resources.Load(badge.texturePath_);
                if (society.IsKing())
                {
                    kingViewObj.SetActive(true);
                }
                else
                {
                    kingViewObj.SetActive(false);
                }
            }
        }
    }

    private void RefreshFriendRob()
    {
        FriendHeadRobInfo robInfo = FriendHeadRobInfo.GetInstance();
        if (robInfo == null)
        {
            robMsgObj.SetActive(false);
            Debug.Log("robInfo null---------------");
            return;
        }

        // An empty enemy name means there is no raid to show.
        if (robInfo.GetEnemyName() == string.Empty)
        {
            robMsgObj.SetActive(false);
            return;
        }

        //剩余登陆时间大于1天
        long timeLeft = GameManager.GetInstance().GetCurrentTime() - robInfo.GetLastTime();
        if (timeLeft > 24 * 60 * 60  )
        {
            robMsgObj.SetActive(false);
            return;
        }

        GUIHelpManager.GetInstance().SetName(robInfo.GetEnemyName(), robInfo.GetEnemyNobilityLevel(), this.nameLabel.transform, false);
        timeLabel.Refresh(TimeUtility.GetTimeInfoText(robInfo.GetLastTime(), GameManager.GetInstance().GetCurrentTime()));
        // The badge needs both a society name and a nonzero logo id; otherwise the content takes
        // the shifted position.
        if (robInfo.GetSocietyName() != string.Empty && robInfo.GetSocietylogoId() != 0)
        {
            offset.transform.localPosition = originOffsetVec;
            this.badgeTex.gameObject.SetActive(true);
            SailPartType badge = SailFactory.GetInstance().GetBadgePart(robInfo.GetSocietylogoId());
            this.badgeTex.mainTexture = (Texture)Resources.Load(badge.texturePath_);
            if (robInfo.IsKing())
            {
                kingViewObj.SetActive(true);
            }
        }
        else
        {
            offset.transform.localPosition = offsetVec;
            this.badgeTex.gameObject.SetActive(false);
            kingViewObj.SetActive(false);
        }
    }
}
