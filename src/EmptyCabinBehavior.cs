/*
 * Drives a cabin that is waiting, being built or upgrading, and asks the server to finish it when
 * its timer runs out. SetInformationSource maps the cabin info's state to wait or building. While
 * building, Update counts down a floating time label and switches to finished once the end time
 * passes. Entering finished sends the finish request and starts a 10-second fallback. The reply
 * either confirms the cabin is working or returns it to building with a new end time, and a
 * failure retries about two seconds later. Selecting a building or finished cabin opens the panel
 * for its kind.
 */
using UnityEngine;
using System.Collections;
using System;
using MiniJson;
using static SystemDelegate;


public class EmptyCabinBehavior : CabinBehavior {
    public enum EmptyCabinState
    {
        wait = 0,
        building,
        finished,
    }

    /// <summary>
    /// Only Awake and SetState change this, so every later transition goes through SetState's side
    /// effects.
    /// </summary>
    private EmptyCabinState state_;
    /// <summary>
    /// InitName creates this label; until then UpdateTime only logs.
    /// </summary>
    private GameObject timeLabel_;

    public EmptyCabinBehavior()
    {
    }

	// Use this for initialization
	void Awake () {
        state_ = EmptyCabinState.wait;
        timeLabel_ = null;
	}
	
	// Update is called once per frame
	void Update () 
    {
        switch (state_)
        {
        case EmptyCabinState.wait:
            break;
        case EmptyCabinState.building:
            UpdateTime();
            // Reaching the end time calls SetState(finished), which sends the finish request.
            if (GetInformationSource().GetBuildEndTime() <= GameManager.GetInstance().GetCurrentTime())
            {
               SetState(EmptyCabinState.finished);
            }
            break;
        default:
            break;
        }
	}

    private void UpdateTime()
    {
        if (timeLabel_ == null)
        {
            Debug.Log("empty cabin not building");
            return;
        }

        // A passed end time is clamped to 0 so the label never shows a negative span. For example,
        // 3725 s left shows 01:02:05.
        long timeDelta = GetInformationSource().GetBuildEndTime() - GameManager.GetInstance().GetCurrentTime();
        if (timeDelta < 0)
        {
            timeDelta = 0;
        }

        NGUIUtility.SetLabelText(TimeSpan.FromSeconds(timeDelta).ToString(), timeLabel_.transform);
    }

    public override void InitName()
    {
        SetName(GetInformationSource().GetNameText(), cabinInfo_.GetLevel().ToString(), ColorsFactory.GetInstance().invalideColor);
        timeLabel_ = TipController.Create(this.gameObject, new Vector3(0.0f, 2.0f, 0.0f), string.Empty, 2.5f);
    }

    public override void SetInformationSource(CabinInfo info)
    {
        base.SetInformationSource(info);

        // Any other info state logs an error and keeps the current state.
        switch ((CabinState)GetInformationSource().GetState())
        {
            case CabinState.reset:
                SetState(EmptyCabinState.wait);
                break;
            case CabinState.building:
            case CabinState.upgrading:
                SetState(EmptyCabinState.building);
                break;
            default:
                Debug.LogError("wrong empty state");
                break;
        } 
    }

    public void Select()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
            return;

        switch (state_)
        {
        case EmptyCabinState.building:
        case EmptyCabinState.finished:
            if (cabinInfo_.IsBusinessCabin())
            {
                BusinessCabinController.Create(this);
            }
            else if (cabinInfo_.IsMilitaryCabin())
            {
                MilitaryCabinController.Create(this);
            }
            else if (cabinInfo_.IsLivingCabin())
            {
                SailorTabController.Create();
            }
            //战斗船界面点击小屋
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
            break;
        case EmptyCabinState.wait:
            break;
        default:
            break;
        }
    }

    public void BuildFinished()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
            return;

        // During the guide, an upgrading business or military cabin completes locally, with no
        // server request.
        if (GuideManager.GetInstance().IsWorking() && cabinInfo_.GetState() == (int)(CabinState.upgrading))
        {
            if (cabinInfo_.IsBusinessCabin() || cabinInfo_.IsMilitaryCabin())
            {
                OnGuideBuild();
                return;
            }
        }

        SocketNetCommand cmd = new SocketNetCommand((short)NetCommand.CABIN_BUILD_FINISHED, OnBuildFinished, OnBuildFinishFail);
        cmd.AddField("index", GetInformationSource().GetIndex());
        SocketManager.GetInstance().Send(cmd);

        // The fallback re-arms the timer if no reply has moved the state off finished within 10
        // seconds.
        StartCoroutine(DelayBuilding());
    }

    private IEnumerator DelayBuilding()
    {
        yield return new WaitForSeconds(10);
        // A state still at finished means no reply changed it. Going back to building, with the
        // end time 2 s later, lets Update trigger BuildFinished again once that time passes.
        if (state_ == EmptyCabinState.finished)
        {
            SetState(EmptyCabinState.building);
            cabinInfo_.SetBuildEndTime(cabinInfo_.GetBuildEndTime() + 2);
        }
    }

    private void OnGuideBuild()
    {
        CabinManager.GetInstance().BuildFinished(GetInformationSource());
        PlayerManager.GetInstance().CalCoinCapacity();
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.BuildFinish);
    }

    private void OnBuildFinished(MiniJson.JsonValue json)
    {
        // Only a reported working state completes the build. Any other state keeps the cabin
        // building and applies the server's end time to the cabin at the returned index on the
        // current ship.
        int state = (int)(json.Get("state").GetInt());
        if (state == (int)(CabinState.working))
        {
            cabinInfo_.Refresh(json);
            CabinManager.GetInstance().BuildFinished(GetInformationSource());
            PlayerManager.GetInstance().CalCoinCapacity();
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.BuildFinish);
        }
        else
        {
            SetState(EmptyCabinState.building);
            int cabinIndex      = json.Get("index").GetInt();
            int buildEndTime    = json.Get("buildEndTime").GetInt();
            CabinInfo cabinInfo = PlayerInfo.GetInstance().GetCurShip().GetCabin(cabinIndex);
            cabinInfo.SetBuildEndTime(buildEndTime);
        }
    }

    private void OnBuildFinishFail(MiniJson.JsonValue json)
    {
        Debug.Log("build finished fail ");
        SetState(EmptyCabinState.building);
        // An end time two seconds ahead makes Update enter finished and resend the request about
        // two seconds later.
        cabinInfo_.SetBuildEndTime((int)GameManager.GetInstance().GetCurrentTime()+2);
    }

    private void SetState(EmptyCabinState state)
    {
        // Re-entering the current state does nothing, so BuildFinished fires only on a change into
        // finished. It runs before state_ takes the new value.
        if (state_ == state)
        {
            return;
        }
        switch (state)
        {
            case EmptyCabinState.building:
                break;
            case EmptyCabinState.finished:
                BuildFinished();
                break;
            default:
                break;
        }

        state_ = state;
    }
}
