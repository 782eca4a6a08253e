/*
 * Shows a tip panel for one pet, with its name, type, level, a quality star and a row per skill.
 * Create loads and instantiates the panel prefab from Resources, stores the pet in the static
 * curInfo and calls Init to fill the labels. Start raises the panel to the top UI layer and
 * schedules NextFrame. A click closes the panel once through End.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPetFighterTip : UIComponent 
{
	public UILabel labName;
	public UILabel labType;
	public GameObject labStar;
	public UILabel labLv;

	public UILabel labLvTag;
	public UILabel labNameTag;
	public UILabel labStarTag;
	public UILabel labTypeTag;

	public GameObject skillPrefab;
	public UIGrid grid;

	/// <summary>
	/// Shared by every instance; each Create call overwrites it with the latest pet shown.
	/// </summary>
	static PetInfo curInfo;
	
    private static string GUI_PATH = "Pet/Prefabs/UIPetFighterTip";
    private static int BACKGROUND_GAP = 20;
    private static int BACKGROUND_MIN_WIDTH = 160;
    private static int BACKGROUND_MIN_HEIGHT = 70;

	public Transform targetTrans;
    public UILabel descLabel;
    public UISprite backgroundSprite;
    private Vector3 point_;

	public static UIPetFighterTip Create(PetInfo info, Vector3 point)
	{
		curInfo = info;
		GameObject go = GameObject.Instantiate((GameObject)Resources.Load(GUI_PATH)) as GameObject;
		UIPetFighterTip ni = go.GetComponent<UIPetFighterTip>();
		ni.Init(info, point);
        return ni;
	}

	public void Init(PetInfo info, Vector3 point)
	{
		// The four caption labels are localized before the null check, so they are filled even
		// when no pet is given.
		labLvTag.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_lv_tag.ToString());
		labNameTag.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_name_tag.ToString());
		labStarTag.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_quality_tag.ToString());
		labTypeTag.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_type_tag.ToString());

		if (info == null) return;
		
		int curKey = info.PetID;
		PetConfig cfg = PetManager.Instance.PetConfigTable[curKey];
		labName.text = cfg.PetName;
		labType.text = LanguageManager.GetInstance().GetText(PetManager.Instance.PetTypeDesc[cfg.PetType]);
		labLv.text = info.Lv.ToString();

		if (labStar != null)
		{
			int star = cfg.Quality;
			
			// The placeholder's local position is copied first so the star prefab can take its
			// place.
			Vector3 localPos = new Vector3(labStar.transform.localPosition.x, labStar.transform.localPosition.y, labStar.transform.localPosition.z);
			Destroy(labStar);
			// The star prefab path is chosen by the pet's quality value from its config.
			labStar = NGUITools.AddChild(this.gameObject, (GameObject)Resources.Load(GlobalConfig.GetSailorStarPrefab(star)));
			labStar.transform.localPosition = localPos;
		}

		List<PetSkillInfo> skillList = info.SkillList;
		if (skillList == null)
			return;

		foreach (PetSkillInfo item in skillList)
		{
			PetSkillConfig skillCfg = null;
			// Skills with no config entry are skipped and get no row in the grid.
			if (!PetManager.Instance.PetSkillConfigTable.TryGetValue(item.SkillID, out skillCfg))
			{
				continue;
			}
			GameObject skill = NGUITools.AddChild(grid.gameObject, skillPrefab);
			Transform icon = skill.transform.Find("icon");
			icon.gameObject.GetComponent<UISprite>().spriteName = skillCfg.SkillIconID.ToString();
			Transform value = skill.transform.Find("value");

            PetLvConfig petLvCfg = PetManager.Instance.GetLvConfig(info.Lv, cfg.Quality);
            // Adds the level bonus to the base value: with PropNum 50 and Percent 200, 50 * 1200 *
            // 0.001 - 50 = 10, so the label shows "+60". The int cast drops fractions: PropNum 7
            // and Percent 150 give 1.05, so the label shows "+8".
            int tmp = (int)(item.PropNum * (1000 + petLvCfg.Percent) * 0.001 - item.PropNum);
			value.gameObject.GetComponent<UILabel>().text = "+" + (item.PropNum + tmp);
		}
		// Makes the grid lay out the newly added skill rows.
		grid.repositionNow = true;
	}

	public override void Start()
	{
		UIManager.GetInstance().CreateTopLayer(this.transform);
		NextFrameCoroutine();
	}

	public override void NextFrame()
    {
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
		yield return 2;
    }


	
    private bool isClose_ = false;
    public void OnClick()
    {
        // Guards against repeated clicks calling End more than once.
        if (isClose_) return;
        isClose_ = true;
        End();
    }

    public override void End()
    {
        Destroy(gameObject);
        // Destroy only takes effect at the end of the frame, so the transform is detached from its
        // parent right away.
        transform.parent = null;
    }
}
