/*
 * Shows the end-of-game result dialog: Create loads and instantiates the panel prefab from
 * Resources and fills the cost and reward labels, a cheat notice appears only when FishManager
 * flags cheating, and confirming closes the panel before moving to the ship-outside scene.
 */
using UnityEngine;

public class FishResultPanel : UIMaskComponent
{
	private static string RESULT_PATH = "Fish/GUI/FishResultPanel";
	
	public static FishResultPanel Create(int gameCost, int coinReward)
	{
		// The prefab must carry a FishResultPanel component, or GetComponent returns null and Init
		// fails.
		GameObject resultObj = (GameObject)MonoBehaviour.Instantiate(Resources.Load(RESULT_PATH));
		FishResultPanel resultPanel = resultObj.GetComponent<FishResultPanel>();
		
		resultPanel.Init(gameCost, coinReward);
		
		return resultPanel;
	}

	public UILabel feeTxt;
	
	public UILabel coinTxt;
	
	public UILabel cheatTxt;
	
	private void Init(int gameCost, int coinReward)
	{
		feeTxt.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_cost_coin"), gameCost);
		coinTxt.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_reward_coin"), coinReward);
		
		if(FishManager.GetInstance().IsCheat())
		{
			this.cheatTxt.active = true;
			this.cheatTxt.text = LanguageManager.GetInstance().GetText("dialog_fish_cheat");
		}
		else
		{
			this.cheatTxt.active = false;
		}
	}
	
	public void OnConfirm()
	{
		this.End();
		GameManager.GetInstance().SceneToShipOutSide();
	}
}
