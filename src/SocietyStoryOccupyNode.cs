/*
 * Shows which society holds a story chapter on the map. StartOccupied records the chapter and
 * sends request 21503; the reply sets or clears the lord society and canOccupy_, then RefreshUI
 * updates the logo, halo, king marker and labels. Once the intro panel is open, Update repeats the
 * request whenever more than LimitOccupyInfoRefreshTime has passed since the last send, and Resume
 * asks again at once. Clicking the node opens the occupy tab panel for this chapter.
 */
using UnityEngine;

public class SocietyStoryOccupyNode : BaseSocietyOccupyNode {
	public UITexture logoForSociety;
	public LanguageSocietyTextPair introLabel;
	public LanguageSocietyTextPair noLordLabel;
	public GameObject introPanelObj;
	public GameObject nodeObj;
	public GameObject haloObj;
	public GameObject kingViewObj;

	private const string OCCUPY_PANEL_PATH = "Society/OccupyTabPanel";
	
	private SocietyInfo lordSocietyInfo_;
	private int chapterId_;
	private bool isIntroPanelOpen_;
	private long lastUpdateTime_;

	public void Awake() {
		logoForSociety.gameObject.SetActive(false);
		kingViewObj.SetActive(false);
		UIEventListener.Get(nodeObj).onClick = OnClickNode;
	}
	
	public override void StartOccupied(int chapterId) {
		chapterId_ = chapterId;
		RequestOccupyInfo();
	}
	
	private void Update() {
		// The interval runs from each send rather than each reply, so requests go out at most once
		// per limit even when replies are slow or never arrive.
		if (isIntroPanelOpen_ && GameManager.GetInstance().GetCurrentTime() - lastUpdateTime_ > GlobalConfigManager.LimitOccupyInfoRefreshTime) {
			RequestOccupyInfo();
		}
	}

	public override void Resume() {
		RequestOccupyInfo();
	}
	
	private void RequestOccupyInfo() {
		Debug.Log(".RequestOccupyInfo..");
		SocketNetCommand command = new SocketNetCommand(this, 21503, new SystemDelegate.NetDelegate(RequestOccupyInfoSuccess));
		command.AddField("chapterId", chapterId_);
		SocketManager.GetInstance().Send(command);
		lastUpdateTime_ = GameManager.GetInstance().GetCurrentTime();
	}
	
	[System.Serializable]
	public class FakeSocietyInfo {
		public string societyID;
		public string name;
		public string desc;
		public int logo;
		public int logoColor;
		public bool active;
	}
	
    private void RequestOccupyInfoSuccess(MiniJson.JsonValue json)
    {
		// A society entry with an empty id is treated the same as no society.
		if (!json.Get("society").IsNull()) {
			lordSocietyInfo_ = new SocietyInfo();
			lordSocietyInfo_.Init(json.Get("society"));
			if (string.IsNullOrEmpty(lordSocietyInfo_.GetSocietyID())) {
				lordSocietyInfo_ = null;
			}
		} else {
			lordSocietyInfo_ = null;
		}

		canOccupy_ = (json.Get("canOccupy").GetInt() > 0) ? true : false;
		RefreshUI();
    }
	
	private void RefreshUI() {
		// The map society name is cleared first, so a chapter without a lord leaves no earlier
		// name behind.
		TranscriptManager.GetInstance().SetCurMapSocietyName(string.Empty);
		if (!isIntroPanelOpen_) {
			// The panel animation plays only on the first refresh; the same flag turns on the
			// periodic refresh in Update.
			introPanelObj.animation.Play();
			isIntroPanelOpen_ = true;
		}
		
		if (lordSocietyInfo_ == null) {
			noLordLabel.Refresh();
			logoForSociety.gameObject.SetActive(false);
			kingViewObj.SetActive(false);
			haloObj.SetActive(false);
		} else {
			haloObj.SetActive(true);
			logoForSociety.gameObject.SetActive(true);
			kingViewObj.SetActive(true);
			introLabel.Refresh(lordSocietyInfo_.GetSocietyName());						
			
			// Societies are matched by name, not id, and this step only ever sets the flag to
			// true.
			if (lordSocietyInfo_.GetSocietyName() == SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName()) {
				IsMySocietyOccupy_ = true;
			}
			
			
			SailPartType badge = SailFactory.GetInstance().GetBadgePart(lordSocietyInfo_.GetSocietyLogoID());
			TranscriptManager.GetInstance().SetCurMapSocietyName(lordSocietyInfo_.GetSocietyName());
			TranscriptManager.GetInstance().SetCurSocietyIconId(lordSocietyInfo_.GetSocietyLogoID());
			
			// Only when a badge part exists is the texture loaded and the king marker set from
			// IsKing; otherwise kingViewObj stays active from above.
			if (badge != null) {									
				logoForSociety.mainTexture = Resources.Load(badge.texturePath_) as Texture;
				if (lordSocietyInfo_.IsKing()) {
					kingViewObj.SetActive(true);	
				} else {
					kingViewObj.SetActive(false);
				}
				
			}
		}
	}
	
	private void OnClickNode(GameObject go) {
		SocietyManager.GetInstance().SetOccupyChapterId(chapterId_);
		UITabsComponent.Create(OCCUPY_PANEL_PATH).SetIsHideMaskLayer(false);
	}
}
