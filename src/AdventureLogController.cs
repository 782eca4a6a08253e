/*
 * Builds one row of the adventure log from a prefab. The row shows who sent a sailor, the sailor's
 * name coloured by star rank, and the reward items as coloured rich-text labels, then refreshes
 * its widget sequence.
 */
using UnityEngine;


public class AdventureLogController : MonoBehaviour
{
	public Transform playerName;
	public Transform sailorName;
	public Transform lbGet;
	public Transform lbReward;

	public WidgetsSequence sequence;

	private AdventureInfo adventureInfo_;

	/// <summary>
	/// Indexed by star minus one, so stars must be 1 to 5. For example, star 3 selects "[4eabc5]".
	/// </summary>
	public string[] colors = {"[cec4b8]", "[8fc562]", "[4eabc5]", "[ac70c7]", "[e98e3a]"};

	private static string GUI_PATH = "Maze/Prefabs/AdventureLog";

	public static AdventureLogController Create(AdventureInfo adventureInfo)
	{
		// Loads the prefab from Resources and instantiates it on every call; the caller is
		// responsible for parenting the new row.
		GameObject item = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
		AdventureLogController controller = item.GetComponent<AdventureLogController>();
		controller.Init(adventureInfo);
		return controller;
	}

	private void Init(AdventureInfo adventureInfo)
	{
		adventureInfo_ = adventureInfo;
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_adventure_log_send_sailor"), adventureInfo_.GetName()), playerName);
		NGUIUtility.SetLabelText(GetSailorName(adventureInfo_), sailorName);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_adventure_get_reward"), lbGet);
		NGUIUtility.SetLabelText(GetRewardName(adventureInfo_.GetRewardInfo()), lbReward);

		// Runs after all four labels are filled, so the sequence works with the final text.
		sequence.Refresh();
	}


	private string GetSailorName(AdventureInfo info)
	{
		string name = string.Empty;
		string color = string.Empty;

		color = colors[info.GetStar() - 1];

		// Splits on '#' and uses only the first part as a language key. For example, "abc#2" looks
		// up "abc".
		string[] remoteNames = info.GetSailorName().Split(new char[]{"#"[0]}); 

		// The trailing "[-]" closes the colour tag opened by the prefix.
		name = color + LanguageManager.GetInstance().GetText(remoteNames[0]) + "[-]";

		return name;
	}

	private string GetRewardName(RewardInfo info)
	{
		string name = string.Empty;

		int unuseCount = 0;

		// Item types above 100000 are skipped. The counter only decides whether a comma goes
		// first. For example, items A x2 and B x1 give "A[8ec562]x2[-],B[8ec562]x1[-]". With no
		// items the result is an empty string.
		foreach(KnapsackItem item in info.GetItems())
		{
			if((int)item.GetItemType() > 100000)//exclude the sailorId
			{
				continue;
			}
			unuseCount++;

			if(unuseCount == 1)
			{
				name += KnapsackManager.GetInstance().GetItemName(item.GetItemType()) + "[8ec562]x" + item.GetNum() + "[-]";
			}
			else
			{
				name += "," + KnapsackManager.GetInstance().GetItemName(item.GetItemType()) + "[8ec562]x" + item.GetNum() + "[-]";
			}

		}

		return name;
	}
	
}
