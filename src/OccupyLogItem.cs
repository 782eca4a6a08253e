/*
 * Fills one occupy log row: both society sides with name, fame and member slots, the result label
 * chosen by the win flag, and the creation time relative to the current game time. Create
 * instantiates the prefab under a parent and runs Init at once, so the row is filled before it is
 * returned.
 */
using UnityEngine;

public class OccupyLogItem : MonoBehaviour {
    [System.Serializable]
    public class MemberSide {
		public GameObject memberObj;
        public Transform icon;
        public UILabel name;
        public Transform bg;
        public UILabel lbLv;
        public GameObject infoObj;
    }
    [System.Serializable]
    public class SocietyDetailSide {
        public UILabel nameLabel;
        public UILabel fameLabel;
        public MemberSide[] members;
    }
	public SocietyDetailSide occupySide;
	public SocietyDetailSide lordSide;
	public LanguageSocietyTextPair occupyResultLabel;
	public LanguageSocietyTextPair defendResultLabel;
	public LanguageBasicTextPair replayLabel;
	public GameObject btnObj;
	public string selfBgName;
	public UILabel timeLabel;
	
	private OccupyLogInfo logInfo_;

	public static OccupyLogItem Create(GameObject preItem, GameObject parent, OccupyLogInfo logInfo){
		GameObject item = NGUITools.AddChild(parent, preItem);
		var instance = item.GetComponent<OccupyLogItem>();
		instance.Init(logInfo);
		return instance;
	}

	private void Init(OccupyLogInfo logInfo){
		logInfo_ = logInfo;
		RefreshSociety(false);
		RefreshSociety(true);
		if (logInfo_.IsWin()) {
			occupyResultLabel.Refresh();
		} else {
			defendResultLabel.Refresh();
		}
		replayLabel.Refresh();
		string timeText = TimeUtility.GetTimeInfoText(logInfo_.GetCreatedTime(), GameManager.GetInstance().GetCurrentTime());
		timeLabel.text = timeText;
	}

	/// <summary>
	/// isLord == false ? defendSide : occupySide
	/// </summary>
	/// <param name="isLord">If set to <c>true</c> is lord.</param>
	private void RefreshSociety(bool isLord) {
        // Defaults to lordSide with the lord society and members; isLord true swaps in occupySide
        // with the occupying society and its members.
        var side = lordSide;
		var societyInfo = logInfo_.GetLordSocietyInfo();
		var members = logInfo_.GetLordMembers();
		if (isLord) {
            side = occupySide;
			societyInfo = logInfo_.GetOccupySocietyInfo();
			members = logInfo_.GetOccupyMembers();
		}
		side.nameLabel.text = societyInfo.GetSocietyName();
		side.fameLabel.text = societyInfo.GetSocietyFame().ToString();
		// Loops over the prefab's fixed slots, not the member list: slots past members.Count have
		// infoObj hidden, and members beyond the slot count are not shown. With 3 slots and 2
		// members, slot 2 is hidden.
		int count = side.members.Length;
		for (int i = 0; i < count; ++i) {
			var panel = side.members[i];
			if (i >= members.Count) {
				panel.infoObj.SetActive(false);
			} else {
				var info = members[i];
				GUIHelpManager.GetInstance().SetName(info.GetName(), info.GetNobility(), panel.name.transform);
				GUIHelpManager.GetInstance().SetIcon(info.GetIcon(), panel.icon);
				panel.lbLv.text = string.Format("{0}", info.GetLevel());
				// The current player's own slot gets the selfBgName sprite as its background.
				if (info.GetUserId() == PlayerInfo.GetInstance().GetUserId()) {
					NGUIUtility.SetSprite(selfBgName, panel.bg);
				}
			}
		}
	}
}
