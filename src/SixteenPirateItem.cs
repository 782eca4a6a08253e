/*
 * Shows one entry of the sixteen-player list and starts a challenge battle against it. UpdateItem
 * stores the BudoItemInfo whose Gpld OnChallenge later sends as budoId. On success the response
 * becomes battle params and the battle scene loads.
 */
using UnityEngine;

public class SixteenPirateItem : MonoBehaviour 
{
	public UISprite sptIcon;
	public UILabel lbName;	
	public UILabel lbLevel;
	public UILabel lbRank;
	public LanguageBudoTextPair challengeTextPair;
	public UISprite sptBtnBG;
	/// <summary>
	/// Used only for the rank-1 label.
	/// </summary>
	public Color kingColor = new Color(0.9137255f, 0.5568628f, 0.22745098f, 1f);

	BudoItemInfo info_;

	void Awake()
	{
		challengeTextPair.Refresh();
	}

	public void UpdateItem(BudoItemInfo info)
	{
		info_ = info;
		GUIHelpManager.GetInstance().SetIcon(info.IconID, sptIcon.transform, false);
		lbLevel.text = info.Level.ToString();
		GUIHelpManager.GetInstance().SetName(info.Name, info.Nobility, lbName.transform, false);

		if(info.Rank == 1)
		{
			lbRank.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_sixteen_king.ToString());
			lbRank.color = kingColor;
		}
		else{
			lbRank.text = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_sixteen_16.ToString());
		}

	}

	/// <summary>
	/// Acts only when disabling: it swaps the sprite, turns off the parent's collider so clicks
	/// stop, and relabels the button. Passing true changes nothing.
	/// </summary>
	public void SetBtnEnabled(bool isEnabled)
	{
		if(!isEnabled)
		{
			sptBtnBG.spriteName = "dialog_button_off";
			sptBtnBG.transform.parent.collider.enabled = false;
			string btnText = LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_btn_has_challenge.ToString());
			sptBtnBG.transform.parent.GetComponentInChildren<UILabel>().text = btnText;
		}
	}
	
	/// <summary>
	/// UpdateItem must have run first, because info_ supplies the id sent here.
	/// </summary>
	void OnChallenge()
	{
		SocketNetCommand cmd = new SocketNetCommand(this, (short)MessageType.CS_BUDO_CHALLENGE,
		                                            new CSharpCallbackFun(  OnRequestSuccess),  new CSharpCallbackFun(OnRequestFail));
		
		cmd.AddField("budoId", info_.Gpld);
		Debug.Log("budoId"+ info_.Gpld);
		
		SocketManager.GetInstance().Send(cmd);
	}

	private void OnRequestSuccess(MiniJson.JsonValue json)
	{
		if (!GuideManager.GetInstance().IsWorking())
		{
			SessionManager.GetInstance().SetStepsPage(new BudoLivePage(1));
		}

		BattleParams info = new BattleParams(BattleSourceType.budoChallenge, json);

		// The round count for a challenge source is read from the params and written back before
		// the scene is built.
		int iCountType =  info.GetRoundCount(BattleSourceType.budoChallenge);
		info.SetRoundCount(iCountType);

        var scene = BattlePlayerScene.Create(info);
        HTSceneManager.GetInstance().LoadScene(scene);
	}
	
	private void OnRequestFail(MiniJson.JsonValue json)
	{
		// Only status 3704 shows a tip (the not-enough-challenges text); every other code is
		// ignored.
		int scCode = json.Get("sc").GetInt();
		if(scCode == 3704) 
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_no_enough_challenge_count.ToString()));
		}
	}
}
