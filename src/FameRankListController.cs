/*
 * Shows the fame leaderboard in a popup. Create instantiates the panel, and Init localizes the
 * title and close labels and builds a fame-type RankListContainer. Init then asks the server for
 * GlobalConfigManager.RankNumCount ranks starting at position 0. The reply's infos array goes to
 * the container, and OnConfirm closes the panel with its mask.
 */
using UnityEngine;
using MiniJson;

public class FameRankListController : UIRootComponent {
	
	public UILabel titleLabel;
	public UILabel closeLabel;
	public GameObject preRankListContainer;
	public GameObject rankListParent;

	private RankListContainer rankListContainer_;

	private static string kSplitStr = ".";

	public static FameRankListController Create() {
		GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load("GUI/Sailor/FameRankListPanel"));
		FameRankListController controller = gameObj.GetComponent<FameRankListController>();
		controller.Init();
		return controller;
	}
	
	public void Init() {
		titleLabel.text = LanguageManager.GetInstance().GetText("dialog_fame_rank_title");
		closeLabel.text = LanguageManager.GetInstance().GetText("dialog_button_close");

		// The container is built before the request is sent, so it already exists when OnFameRank
		// receives the reply.
		rankListContainer_ = RankListContainer.Create (preRankListContainer, rankListParent, RankType.fame);

		
		SocketNetCommand command = new SocketNetCommand((short)NetProtocol.KTRequestGetFameRank, OnFameRank);
		command.AddField("start", 0);
		command.AddField("num", GlobalConfigManager.RankNumCount);
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnFameRank(JsonValue json) {
		// Only the infos field of the reply is used; the container turns it into rows.
		JsonValue infos = json.Get("infos");
		rankListContainer_.FetchRanks(infos);
	}


	public void OnConfirm() { // confirm
		EndWithMask();
	}
}
