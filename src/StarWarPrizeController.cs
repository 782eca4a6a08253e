/*
 * Loads the result panel prefab from Resources; Init then records the battle parameters, hands
 * their star to BattleManager and fills the button labels. It also shows the win or fail
 * background, text and sound. The again button appears only after a loss and the next button only
 * after a win that is not the end star, and both stay hidden while the guide is working. Close and
 * replay end the panel, while again and next start a star battle without ending it here.
 */
using UnityEngine;

// Result of a star battle: win or loss, then back to the ship (where the star map reopens), the
// replay, the same star again after a loss, or the next star after a win.
public class StarWarPrizeController : UIRootComponent
{
	private const string GUI_PATH = "GUI/Warfare/StarWarPrizePanel";

	public GameObject winBgObj;
	public GameObject failBgObj;
	public Transform contentLabelTrans;
	public Transform replayButtonTrans;
	public Transform closeButtonTrans;
	public GameObject againButtonObj;
	public Transform againButtonTrans;
	public GameObject nextButtonObj;
	public Transform nextButtonTrans;

	private BattleParams battleParams_;

	public static StarWarPrizeController Create(BattleParams battleParams)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		StarWarPrizeController controller = go.GetComponent<StarWarPrizeController>();
		controller.Init(battleParams);
		return controller;
	}

	public void Init(BattleParams battleParams)
	{
		battleParams_ = battleParams;
		bool isWin = battleParams_.isWin_;
		// The star helpers of BattleManager (end star, next star) work on this star.
		BattleManager.GetInstance().SetStar(battleParams_.GetStar());

		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_replay"), replayButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_back"), closeButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_again_fight"), againButtonTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_next_fight"), nextButtonTrans);

		NGUITools.SetActive(winBgObj, isWin);
		NGUITools.SetActive(failBgObj, !isWin);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(isWin ? "dialog_war_win_notify" : "dialog_war_failed_notify"),
			contentLabelTrans);
		AudioManager.GetInstance().PlaySound(isWin ? AudioManager.SoundType.Win : AudioManager.SoundType.Lose);

		bool isGuide = GuideManager.GetInstance().IsPureWorking();
		NGUITools.SetActive(againButtonObj, !isWin && !isGuide);
		// IsEndStar works on the star set through SetStar above, so that call has to come first.
		NGUITools.SetActive(nextButtonObj, isWin && !isGuide && !BattleManager.GetInstance().IsEndStar());
	}

	public void OnClose(GameObject target)
	{
		End();
		// End runs before the scene changes to the ship.
		GameManager.GetInstance().SceneToShipOutSide();
	}

	public void OnReplay(GameObject target)
	{
		BattleManager.GetInstance().ReplayAgain();
		End();
	}

	public void OnAgain()
	{
		BattleManager.GetInstance().StartStarBattle(battleParams_.GetStar());
	}

	public void OnNext()
	{
		// GetNextStarId is based on the star set in Init; if no config is found, the panel stays
		// as it is.
		StarConfig next = DivineManager.GetInstance().GetStar(BattleManager.GetInstance().GetNextStarId());
		if (next == null)
		{
			return;
		}
		BattleManager.GetInstance().StartStarBattle(next);
	}
}
