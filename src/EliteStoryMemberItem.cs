/*
 * Builds one row of the member picker from a PlayerAbilityInfo: the ability view, arena and rob
 * ranks, one skill view per container, and a check mark that the picker switches on or off.
 */
using System;
using UnityEngine;

public class EliteStoryMemberItem : ListItemController
{
	protected const string LABEL_FORMAT = "{0}: ";

	public AbilityView abilityView;
	public UILabel arenaRankLabel;
	public UILabel arenaRankTxt;
	public UILabel robRankLabel;
	public UILabel robRankTxt;
	public UnityEngine.GameObject preSkillItem;
	public UnityEngine.GameObject[] skillsContainer;
	public UnityEngine.GameObject checkedObject;

	private PlayerAbilityInfo abilityInfo_;

	/// <summary>
	/// Instantiates the row prefab under the parent, adjusts the z value of its local position with
	/// GetRefineVec, then fills it from the info.
	/// </summary>
	public static EliteStoryMemberItem Create(UnityEngine.GameObject preItemObj, PlayerAbilityInfo abilityInfo, UnityEngine.GameObject parent) {
		UnityEngine.GameObject obj = (UnityEngine.GameObject)UnityEngine.GameObject.Instantiate(preItemObj);
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);

		EliteStoryMemberItem item = obj.GetComponent<EliteStoryMemberItem>();
		item.Init(abilityInfo);
		return item;
	}

	public void Init (PlayerAbilityInfo abilityInfo) {
		// Kept so the picker can read it back through GetAbilityInfo when the row is clicked.
		abilityInfo_ = abilityInfo;
		abilityView.RefreshContent(abilityInfo);

		arenaRankLabel.text = String.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("arena_rank_name"));
		robRankLabel.text = String.Format(LABEL_FORMAT, LanguageManager.GetInstance().GetText("rob_rank_name"));
		arenaRankTxt.text = abilityInfo.GetArenaRankStr();
		robRankTxt.text = abilityInfo.GetRobRankStr();
		SkillPair[] skills = abilityInfo_.GetSkills();
		if (skills != null) {
			for (int i=0; i<skills.Length; i++) {
				// Skills beyond the number of containers are logged and not shown.
				if (skillsContainer.Length <= i) {
					Debug.Log("skill is over 6");
				} else {
					GameObject itemObj = HTUtility.BuildPrefab(preSkillItem, skillsContainer[i].transform);
					// DontRequireReceiver lets a skill prefab without a Refresh handler pass
					// without error.
					itemObj.SendMessage("Refresh", skills[i], SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public void Checked() {
		checkedObject.SetActive(true);
	}

	public void Unchecked() {
		checkedObject.SetActive(false);
	}

	public PlayerAbilityInfo GetAbilityInfo() {
		return abilityInfo_;
	}
}
