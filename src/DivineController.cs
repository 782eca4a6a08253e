/*
 * Divine screen. Init creates one list item per sign in the grid and reads the player's star to
 * find the current sign. It then repositions the grid and, when the configured end star id is at
 * least the player's star, scrolls the list to that sign. The left and right handlers step the
 * selected sign id, but never past the sign of the player's current star.
 */
using UnityEngine;



public class DivineController : UIRootComponent
{

	private UIComponent root_;
	public GameObject btnClose;
    public LanguageTitlesTextPair titleLabel;
    public UIGrid uiGrid;
	public MapStarController mapController;
    private SignConfig sign_;
	private StarConfig star_;

	private int starId_ = 101;
	private int signId_ = 100;

	private int listItemWidth= -300;

	private const string UI_DIVINE_PATH = "Divine/DivinePanel";
	private const float TIME_MOVE = 0.5f;

	public static DivineController Create()
	{
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(UI_DIVINE_PATH));
		DivineController utilityController = go.GetComponent<DivineController> ();
        utilityController.Init();
        return utilityController;
	}

    private void Init()
    {
		foreach (SignConfig signConfig in DivineManager.GetInstance().GetSigns().Values) {
			SignListItemController itemCtrl = SignListItemController.Create(signConfig.GetSignId(), uiGrid.gameObject);
		}

        starId_ = PlayerInfo.GetInstance().GetStarId();
        // The starting sign is derived from the player's current star id.
        signId_ = GlobalConfig.CalSignId(starId_);
        Debug.Log("firstStarId:" + starId_);
        Debug.Log("endstarId" + DivineManager.GetInstance().GetEndStarId());
        InitUI();
		
		if(DivineManager.GetInstance().GetEndStarId() >= starId_)
		{
			MoveToCurrentSign ();
		}
    }
	
	private void InitUI()
	{
        titleLabel.Refresh();
        RefreshList();
	}

	public void MoveToCurrentSign()
	{
		// Only sign ids above the default 100 scroll. The offset is -300 for each chapter before
		// the sign's chapter; e.g. chapter 3 gives x = -600, tweened over 0.5 seconds.
		if(signId_ > 100)
		{
			int x1 = listItemWidth * (GlobalConfig.CalChapter(signId_)-1);
			Holoville.HOTween.HOTween.To(dragPanel, TIME_MOVE, new Holoville.HOTween.TweenParms().Prop("Move", new Vector3(x1, 0f, 0f))).Play();
		}
	}

    private void RefreshList()
    {
        uiGrid.Reposition();
    }

	private void RefreshMap(int signId)
	{
		mapController.Init (signId);
	}

	private void OnLeft(GameObject go)
	{
        // Keeps the current selection when the neighbouring sign id is greater than the sign of
        // the player's current star; otherwise that neighbour becomes selected.
        if (DivineManager.GetInstance().GetPreSignConfig(signId_) > GlobalConfig.CalSignId(PlayerInfo.GetInstance().GetStarId()))
		{
			return;
		}
        signId_ = DivineManager.GetInstance().GetPreSignConfig(signId_);
        Debug.Log(signId_);
	}

	private void OnRight(GameObject go)
	{
        if (DivineManager.GetInstance().GetNextSignConfig(signId_) > GlobalConfig.CalSignId(PlayerInfo.GetInstance().GetStarId()))
		{
			return;
		}
        signId_ = DivineManager.GetInstance().GetNextSignConfig(signId_);
        Debug.Log(signId_);
	}

    private void OnClose(GameObject go)
    {
        End();
    }
}
