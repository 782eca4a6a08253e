/*
 * Builds the level-up dialog from a message's JSON. Create loads the panel from Resources, and
 * Init fills five attribute rows with before and after values, the new level, the cabin-group tag
 * and an optional new-skill icon, then plays the win sound. Closing it asks MessageManager for the
 * next queued dialog, so these panels appear one after another.
 */
using UnityEngine;

using Holoville.HOTween;

public class LevelUpTipController : UIRootComponent {

	private const string GUI_PATH = "GUI/Message/LevelUpTipPanel";
	private const string LABEL_FORMAT = "{0}:";
	private const string LABEL_NAME = "Label";
	private const string VALUE1_NAME = "Value1";
	private const string VALUE2_NAME = "Value2";
	// value color format
	private const string COLOR_FORMAT = "[cfa11f]{0}[-]";

	public Transform titleShineTrans;
	public Transform closeLabelTrans;
	// item
	public Transform[] itemsTrans;
	public GameObject shipTagObj; // ship cabin group open tag

	public UILabel lbLevel;
	public UILabel lbPreLevel;
	public UILabel lbSufLevel;
	// new skill
	public GameObject skillContentObj;
	public Transform skillLabelTrans;
	public Transform skillTrans;
	private int currentSkillId_;

	public static LevelUpTipController Create(MsgInfo msg) {
		GameObject gui = (GameObject)Object.Instantiate(Resources.Load(GUI_PATH));
		LevelUpTipController obj = gui.GetComponent<LevelUpTipController>();
		obj.Init(msg);
		return obj;
	}

	public void Init(MsgInfo msg) {

		MiniJson.JsonValue json = msg.GetData();

		// Spins the title shine from 720 degrees back to its current rotation over 8 seconds,
		// restarting without end.
		HOTween.From(titleShineTrans, 8, new TweenParms().Prop("rotation", new Vector3(0, 0, 720)).Ease(EaseType.Linear).Loops(-1, LoopType.Restart)).Play();
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), closeLabelTrans);

		SetItem(LanguageManager.GetInstance().GetText("user_attr_hp"), json.Get("hp1").GetInt(), json.Get("hp2").GetInt(), itemsTrans[0]);
		SetItem(LanguageManager.GetInstance().GetText("user_attr_attack"), json.Get("attack1").GetInt(), json.Get("attack2").GetInt(), itemsTrans[1]);
		SetItem(LanguageManager.GetInstance().GetText("user_attr_armor"), json.Get("armor1").GetInt(), json.Get("armor2").GetInt(), itemsTrans[2]);
		SetItem(LanguageManager.GetInstance().GetText("user_attr_motion"), json.Get("motion1").GetInt(), json.Get("motion2").GetInt(), itemsTrans[3]);
		SetItem(LanguageManager.GetInstance().GetText("user_attr_physical_power"), json.Get("pp1").GetInt(), json.Get("pp2").GetInt(), itemsTrans[4]);

		NGUITools.SetActive(shipTagObj, json.Get("isOpenCabinGroup").GetBoolean());

		lbPreLevel.text = LanguageManager.GetInstance().GetText("dialog_levelup_tip_content_prefix");
		lbSufLevel.text = LanguageManager.GetInstance().GetText("dialog_levelup_tip_content_suffix");
		int level = json.Get("level").GetInt();
		// Pads single digits to two places, so level 7 shows as "07" and level 12 as "12".
		string levelText = (level < 10 ? "0"+ level : ""+ level);
		lbLevel.text = string.Format(COLOR_FORMAT, levelText);

		currentSkillId_ = json.Get("newSkill").GetInt();
		// A skill id of zero or less means no new skill. In that case the whole skill block is
		// hidden and OnShowSkill does nothing.
		if (currentSkillId_ > 0) {
			NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("dialog_label_get_new_skill")), skillLabelTrans);
			NGUIUtility.SetSprite(GlobalConfig.GetSkillImageName(currentSkillId_), skillTrans);
		} else {
			NGUITools.SetActive(skillContentObj, false);
		}

		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
	}

	private void SetItem(string label, int val1, int val2, Transform item) {
		// Each row needs children named Label, Value1 and Value2; val1 goes to Value1 and val2 to
		// Value2.
		Transform itemLabel = item.FindChild(LABEL_NAME);
		Transform itemVal1 = item.FindChild(VALUE1_NAME);
		Transform itemVal2 = item.FindChild(VALUE2_NAME);

		NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, label), itemLabel);
		NGUIUtility.SetLabelText(val1.ToString(), itemVal1);
		NGUIUtility.SetLabelText(val2.ToString(), itemVal2);
	}

	public void OnShowSkill(GameObject target) {
		if (currentSkillId_ <= 0) {
			return;
		}
		SkillManager.GetInstance().ShowSkill(currentSkillId_);
	}

	public void OnClose(GameObject target) {
		MessageManager.GetInstance().ShowDialogMsg();
		// ShowDialogMsg runs first, so the next dialog may already be open when this one closes.
		// The masked ending is used when more than two UIs are counted.
		if (UIManager.GetInstance().GetUICount() > 2) {
			EndWithMask();
		} else {
			End();
		}
	}
}
