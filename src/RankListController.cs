/*
 * Opens the arena ranking window and fills it from the server. Create loads the panel prefab and
 * calls Init, which localizes the title and close labels, builds the rank list container and sends
 * a socket request for ranks. When the reply arrives, OnFetchRanks passes its infos array to the
 * container; OnConfirm closes the window.
 */
using UnityEngine;
using MiniJson;

public class RankListController : UIRootComponent {

    private static string kSplitStr = ".";
	public Transform title_;
	public Transform closeButtonTrans; // 关闭按钮

	public GameObject preRankListContainer;
	public GameObject rankListParent;

	private RankListContainer rankListContainer_;
	
	public static RankListController Create()
	{
		GameObject obj =(GameObject) GameObject.Instantiate(Resources.Load("GUI/Warfare/RankListPanel"));

        RankListController rankListController = obj.GetComponent<RankListController>();
        rankListController.Init();
        
		return rankListController;
	}
	
	public void Init() {
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_arena_rank_title"),title_);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"),closeButtonTrans);
		// The container must exist before the request is sent, because OnFetchRanks writes into it
		// when the reply comes back.
		rankListContainer_ = RankListContainer.Create(preRankListContainer,
                                                                     rankListParent,RankType.arena);
		
		SocketNetCommand request = new SocketNetCommand(this,21303,OnFetchRanks);
		// Asks for RankNumCount entries starting at position 0, the top of the ranking.
		request.AddField("start",0);
		request.AddField("num",GlobalConfigManager.RankNumCount);
		SocketManager.GetInstance().Send(request);
	}

	private void OnFetchRanks(JsonValue json){
		JsonValue infosJson =  json.Get("infos");
		rankListContainer_.FetchRanks(infosJson);
	}

	public void OnConfirm(){
		EndWithMask();
	}
	
}
