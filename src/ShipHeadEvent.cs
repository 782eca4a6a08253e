/*
 * The ship's bell, with a cooldown countdown and a swing animation. While the recover time lies
 * ahead, Update shows the remaining time with the plain texture; once it passes, the label hides,
 * the particle and shine texture appear, and a damped swing starts that repeats five seconds after
 * each swing dies out. A click plays a ring and, outside friend peep mode, sends request 20013,
 * whose reply sets a new recover time and restarts the countdown.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ShipHeadEvent : MonoBehaviour 
{
	public UILabel lbTime;
	
	public Material bellMaterial;
	public GameObject particleObj;
	public Transform shakeTrfs;
	public Texture orgTex;
	public Texture shineTex;
	public float swingLength;
	public float damping;
	public float startTime;
	public float minLimitRotation;
	
	private long time_;
	private bool bUpdate_ = false;
	private long remainTime_;
	
	private bool isAni_ = false;
	private float fZRotation_;
	private float fTime_;
	private int iCount_;

	void Start () 
	{
		if (FriendManager.GetInstance().IsFriendPeepMode())
		{
			lbTime.gameObject.SetActive(false);
			particleObj.SetActive(false);
			bellMaterial.mainTexture = orgTex;
		}	
		else
		{
			time_ = PlayerInfo.GetInstance().GetBellRecoverTime();
			ChgBell(true);
		}
	}

	private void OnClickEvent()
	{
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Ring);
		if (FriendManager.GetInstance().IsFriendPeepMode())
		{
			return;
		}
		
		SocketNetCommand command = new SocketNetCommand (this, (short)20013, new CSharpCallbackFun (OnLoadSuccess), new CSharpCallbackFun (OnLoadFail));
		SocketManager.GetInstance ().Send (command);
	}
	
	private void OnLoadSuccess(MiniJson.JsonValue json)
	{
		NetUtility.ProcessCurrency (json, true);
		
		// The new time is also saved to PlayerInfo, which is where Start reads it from.
		time_ = json.Get("bellRecoverTime").GetInt();
		PlayerInfo.GetInstance().SetBellRecoverTime(time_);
		ChgBell(true);
	}
	
	private void OnLoadFail(MiniJson.JsonValue json)
	{
		int sc = json.Get("sc").GetInt();
		// Status 1052 shows a cooldown tip and restarts the countdown using the current time_.
		if(sc == 1052)
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shiphead_roll_rick_timecd"));
			ChgBell(true);
		}
	}

	void Update () 
	{
		if(bUpdate_)
		{
			// A remaining time of exactly 0 is still shown, and the bell changes only once it
			// drops below 0; 90 seconds left displays as 00:01:30.
			remainTime_ = time_ - GameManager.GetInstance().GetCurrentTime();	
			if(remainTime_ >= 0)
			{
				System.TimeSpan timespan = System.TimeSpan.FromSeconds(remainTime_);
				lbTime.text = timespan.ToString();
			}
			else
			{
				ChgBell(false);
			}
		}
	}
	
	private void ChgBell(bool active)
	{
		if(active)
		{
			bUpdate_ = true;
			lbTime.gameObject.SetActive(true);
			particleObj.SetActive(false);
			bellMaterial.mainTexture = orgTex;
		}
		else
		{
			bUpdate_ = false;	
			lbTime.gameObject.SetActive(false);
			particleObj.SetActive(true);
			bellMaterial.mainTexture = shineTex;
			InitAni();
		}
	}
	
	private void InitAni()
	{
		// Returns while the countdown is running, so a swing that ReAni reschedules is dropped
		// once the bell is back in cooldown.
		if(bUpdate_)
			return;
		
		iCount_ = 0;
		// The first half-swing goes either way with even odds and lasts half of startTime.
		fZRotation_ = Random.Range(0, 100)<50 ? swingLength : -swingLength;
		fTime_ = startTime;
		isAni_ = true;
		HOTween.To(shakeTrfs, fTime_/2,
		new TweenParms().Prop("localRotation", new Vector3(0,0, fZRotation_)).Ease(EaseType.EaseInOutSine).OnComplete(Ani)).Play(); 
	}
	
	private IEnumerator ReAni()
	{
		yield return new WaitForSeconds(5);
		InitAni();
	}
	
	private void Ani()
	{
		// The chain ends once the target angle falls under 1 degree: the bell is set upright and
		// ReAni starts a new swing five seconds later.
		if(Mathf.Abs(fZRotation_) < 1)	
		{
			isAni_ = false;
			shakeTrfs.localRotation = Quaternion.identity;
			StartCoroutine(ReAni());
			return;
		}
			
		isAni_ = true;
		fZRotation_ = - fZRotation_;
		
		// Amplitudes below minLimitRotation become 0, so the next call ends the chain.
		if(Mathf.Abs(fZRotation_) < minLimitRotation)
		{
			fZRotation_ = 0;	
		}
		
		HOTween.To(shakeTrfs, fTime_,	
			new TweenParms().Prop("localRotation", new Vector3(0,0, fZRotation_)).Ease(EaseType.EaseInOutSine).OnComplete(Ani)).Play(); 
		// Each step swings to the opposite side, and the next amplitude is then scaled by damping.
		// With swingLength 30 and damping 0.5, the targets run 30, -30, 15, -7.5, 3.75 and so on.
		fZRotation_ = Mathf.Lerp(0, fZRotation_, damping);	
	}
}
