/*
 * Shows the like leaderboard in a popup, in the same way as the fame list. Init localizes the
 * labels, builds a like-type RankListContainer, and requests RankNumCount entries from position 0.
 * OnLikeRanks hands the reply's infos to the container, and OnConfirm closes the panel with its
 * mask.
 */
using UnityEngine;
using MiniJson;

public class LikeRankListController : UIRootComponent {
	
	public UILabel titleLabel;
	public UILabel closeLabel;
	public GameObject preRankListContainer;
	public GameObject rankListParent;

	private RankListContainer rankListContainer_;

	private static string kSplitStr = ".";

	public static LikeRankListController Create() {
		GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load("GUI/Sailor/LikeRankListPanel"));
		LikeRankListController controller = gameObj.GetComponent<LikeRankListController>();
		controller.Init();
		return controller;
	}
	
	public void Init() {
		titleLabel.text = LanguageManager.GetInstance().GetText("dialog_like_rank_title");
		closeLabel.text = LanguageManager.GetInstance().GetText("dialog_button_close");

		// The container exists before the request goes out, so the reply handler can fill it
		// directly.
		rankListContainer_ = RankListContainer.Create (preRankListContainer, rankListParent, RankType.like);
		
		SocketNetCommand command = new SocketNetCommand((short)NetProtocol.KTRequestGetLikeRank, OnLikeRanks);
		command.AddField("start", 0);
		command.AddField("num", GlobalConfigManager.RankNumCount);
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnLikeRanks(JsonValue json) {
		JsonValue infos = json.Get("infos");
		rankListContainer_.FetchRanks(infos);
	}

	public void OnConfirm() { // confirm
		EndWithMask();
	}
}
