/*
 * Rank panel for the endless sea. CreateRank instantiates the prefab and calls Init, which sets
 * the labels, builds the rank list container and requests the first REQUEST_RANK_COUNT ranks. The
 * reply fills the list and the player's own rank label, and OnConfirm runs the callback before
 * closing the panel together with its mask.
 */
using UnityEngine;

public class EndlessSeaRankController : UIRootComponent {

	private static string GUI_PATH = "GUI/EndlessSea/EndlessSeaRankPanel";

	private static int REQUEST_RANK_COUNT = 30;
	private static string RANK_KEY = "infos";

	public GameObject preItem_;
	public UILabel titleLabel_;
	public UILabel closeButtonLabel_;
	public UILabel timeLabel_;
	public UILabel myRankLbale_;

	public GameObject preRankListContainer;
	public GameObject rankListParent;

	private RankListContainer rankListContainer_;

	private SystemDelegate.GoDelegate callBack_;
	/////////////////////内部流程控制接口//////////////////////

	public static EndlessSeaRankController CreateRank(SystemDelegate.GoDelegate callBack)
	{
		GameObject go = GameObject.Instantiate (Resources.Load(GUI_PATH)) as GameObject;
		EndlessSeaRankController component = go.GetComponent<EndlessSeaRankController> ();
		component.Init (callBack);

		return component;
	}	

	public void Init(SystemDelegate.GoDelegate callBack)
	{
		callBack_ = callBack;
		titleLabel_.text = LanguageManager.GetInstance().GetText("endless_sea_rank_title_name");
		closeButtonLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_close");
		rankListContainer_ = RankListContainer.Create(preRankListContainer, rankListParent, RankType.endSea);

		// Request 29007 asks for ranks from position 0 onward, REQUEST_RANK_COUNT entries long,
		// and OnFetchRanks receives the reply.
		SocketNetCommand command = new SocketNetCommand(this, (short)29007, OnFetchRanks);
		command.AddField("start", 0);
		command.AddField("num", REQUEST_RANK_COUNT);
		SocketManager.GetInstance().Send(command);
	}

	public override void NextFrame()
	{
		OpenMaskLayer();
	}

	private void OnFetchRanks(MiniJson.JsonValue json)
	{
		MiniJson.JsonValue jvRanks = json.Get(RANK_KEY);
		rankListContainer_.FetchRanks(jvRanks);

		// A rank above EndlessSeaMaxRankCount is shown as that limit followed by a plus sign: with
		// a limit of 100, rank 250 displays as "100+".
		int myRank = json.Get("myRank").GetInt();
		string rank = myRank.ToString();
		if(myRank > GlobalConfigManager.EndlessSeaMaxRankCount)
		{
			rank = GlobalConfigManager.EndlessSeaMaxRankCount.ToString() + "+";
		}
		myRankLbale_.text = string.Format(LanguageManager.GetInstance().GetText("endless_sea_my_rank_name"), rank);
	}

	////////////////////ui响应接口//////////////////////
	public void OnConfirm()
	{
		if ( callBack_ != null ) 
		{
			callBack_( gameObject);
		}

		EndWithMask();
	}
}
