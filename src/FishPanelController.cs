/*
 * Drives the in-game fishing HUD: StartGame reads the scene config, saved score and rank row from
 * FishManager to fill the labels, and touch presses then fire the cannon through OnPress and
 * Shoot, gated by remaining bullets and a cooldown. Each shot turns the cannon toward the touch,
 * spawns a bullet, reports to FishManager, refreshes the bullet gauge and saves. The pause button
 * opens a confirm dialog whose callbacks commit or resume the game, while AddCoin and AssignTime
 * are called from outside to update the coin counter and countdown.
 */
using UnityEngine;
using System;

public class FishPanelController : UIComponent
{
	
	public GameObject cannon_;
	
	public GameObject preFishCannon_;
	
	public NumberAnimEffect coinAnim_;
	
	public UILabel bulletLabel_;
	
	public UISlider bulletSlider_;
	
	public UILabel sceneTxt_;
	
	public UILabel remainTimeTxt_;
	
	public AudioClip fireSound_;

	public BestScore bestScore_;
	
	public GameObject prePauseObj_;
	
	[System.Serializable]
	public class BestScore
	{
		public UILabel nameTxt_;
		
		public UILabel scoreTxt_;
		
		public Transform icon_;
	}

	private static string SCENE_FORMAT = "{0}";
	
	public override void Start ()
	{
		base.Start ();
		SetIsMaskInput(false);
	}
	
	public void StartGame()
	{
		FishSceneConfig sceneConfig = FishManager.GetInstance().GetFishSceneConfig();
		this.maxBullet_ = sceneConfig.bulletMaxCount_;
		this.RefreshCannon();
		
		// The coin counter counts up from 0 by the stored score, so a resumed game starts by
		// showing its earlier total.
		this.coinAnim_.Play(0, FishManager.GetInstance().GetFishInfo().GetScore());
		
		int sceneId = FishManager.GetInstance().GetSceneId();
		string sceneName = string.Format(SCENE_FORMAT, LanguageManager.GetInstance().GetText(GlobalConfig.GetSceneName(sceneId)));
		this.sceneTxt_.text = sceneName;
		
		FishRankData rankData = FishManager.GetInstance().GetRankData();
		Debug.Log("refresh data null " + rankData);
		// Without rank data the best-score block keeps whatever the prefab already shows.
		if(rankData != null)
		{
			this.RefreshBestScore(rankData);
		}
	}
	
	private void RefreshBestScore(FishRankData rankData)
	{
		CSNameIconHelper helper = new CSNameIconHelper();
		helper.SetName(rankData.name_, rankData.nobility_, this.bestScore_.nameTxt_.transform, false);
		helper.SetIcon(rankData.icon_, this.bestScore_.icon_, false);
		
		string scoreText = LanguageManager.GetInstance().GetText("dialog_on_fish_score");
		scoreText = string.Format(scoreText, rankData.fishScore_);
		this.bestScore_.scoreTxt_.text = scoreText;
	}

	/// <summary>
	/// Time.time of the last shot; starting at 0 lets the first press through once the cooldown has
	/// elapsed since startup.
	/// </summary>
	private float lastShotTime_ = 0f;
	public void OnPress(bool isDown)
	{
		if(!isDown)
		{
			return;
		}
		
		float cannonCd = FishManager.GetInstance().GetFishCannonConfig().cannonCD_;
		
		FishInfo fishInfo = FishManager.GetInstance().GetFishInfo();
		if(fishInfo.GetRemainBullet() <= 0)
		{
			return;
		}		
		
		// Cooldown example: cannonCd 0.5, last shot at 10.0 and a press at 10.3 give 0.3 < 0.5, so
		// the press is ignored.
		if(Time.time - lastShotTime_ < cannonCd)
		{
			return;
		}

		Shoot();
	}
	
	public void Shoot()
	{
		// The cooldown clock is stamped before anything else so OnPress measures the next press
		// from this shot.
		this.lastShotTime_ = Time.time;
		
		Vector3 dragPos = FishManager.GetInstance().GetCamera().ScreenToWorldPoint(UICamera.lastTouchPosition);
		Vector3 dragDir = dragPos - this.cannon_.transform.position;
		// Vector3.Angle is unsigned (0 to 180 degrees) from +x; subtracting 90 turns it into a z
		// rotation where 0 points straight up, e.g. a touch directly above gives 90 - 90 = 0 and
		// one to the right gives -90.
		float angle = Vector3.Angle(dragDir, Vector3.right);
		this.cannon_.transform.localEulerAngles = new Vector3(0, 0, angle - 90);
		
		this.cannon_.animation.Play();
		AudioManager.GetInstance().PlaySound(this.fireSound_);
		FishBullet.Create(this.preFishCannon_, this.cannon_);
		
		FishManager.GetInstance().Shoot();
		
		// Runs after FishManager.Shoot so the gauge reads the count left after that call.
		this.RefreshCannon();
		
		FishManager.GetInstance().Save();		
	}
	
	public void OnPause(GameObject pauseObj)
	{
		FishInfo fishInfo = FishManager.GetInstance().GetFishInfo();
		string text = LanguageManager.GetInstance().GetText("dialog_fish_commit_immediate");
		text = string.Format(text, fishInfo.GetRemainBullet());
		
		// The dialog text shows the bullets still unused; the game stays paused until OnCommit or
		// OnCancle runs.
		UICustomConfirmController.Create(this.prePauseObj_, OnCommit, OnCancle, text);
		
		FishManager.GetInstance().Pause(true);
	}
	
	public void OnCommit(GameObject go)
	{
		FishManager.GetInstance().CommitImpl();
	}
	
	public void OnCancle(GameObject go)
	{
		FishManager.GetInstance().Pause(false);
	}
	
	public void AddCoin(int startCoin, int add)
	{
		this.coinAnim_.Play(startCoin, add);
	}
	
	public void AssignTime()
	{
		int remainSeconds = FishManager.GetInstance().GetRemainTime();
		// Negative remaining time is clamped, so an overrun shows 00:00.
		if(remainSeconds < 0) 
		{
			remainSeconds = 0;
		}
		// Example: 125 seconds gives Minutes 2 and Seconds 5, formatted as 02:05.
		TimeSpan ts = TimeSpan.FromSeconds(remainSeconds);
		string timeText = "0" + ts.Minutes;
		if(ts.Seconds < 10)
		{
			timeText = timeText + ":0" + ts.Seconds;
		}
		else
		{
			timeText = timeText + ":" + ts.Seconds;
		}
		this.remainTimeTxt_.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_countdown_intro"), timeText);
	}
	
	private int maxBullet_;
	
	/// <summary>
	/// maxBullet_ is set by StartGame before its own RefreshCannon call, so StartGame must run
	/// before any shot refreshes the gauge.
	/// </summary>
	private void RefreshCannon()
	{
		int remainBullet = FishManager.GetInstance().GetFishInfo().GetRemainBullet();
		this.bulletLabel_.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_remain_bullet"), remainBullet.ToString());
		// Both operands are floats so the ratio is not truncated: 30 left of 50 gives 0.6 instead
		// of integer 0.
		this.bulletSlider_.sliderValue = (1f * remainBullet) / (1f * this.maxBullet_);
	}
}
