/*
 * Shows the name, level, experience bar and in-fight marker for the pet or egg focused in
 * UIPetScroller. A focus event stores curPetID, curType and curPetModel, then UpdatePetDesc fills
 * the labels from PetManager's PetsCache and PetConfigTable. Success events for feed, upgrade,
 * hatch and skill refresh re-run UpdatePetDesc, and feeding also plays the model's "happy"
 * animation. A freed pet hides the panel once the scroller list is empty, and FIGHT_CHANGED
 * toggles the marker. Every listener added in Awake is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPetDesc : MonoBehaviour 
{
	/// <summary>
	/// The bar's x scale at 100% experience.
	/// </summary>
	private const float barLen = 145f;
	
	public UILabel labPetName;
	public UILabel labLv;
	public UILabel labExp;
	public UISprite bar;
	public UISprite IsFight;
	
	public GameObject descObj;
	public GameObject starObj;
	
	public UIPetScroller scroller;
	
	/// <summary>
	/// Taken from the focused object's name and used as the PetsCache key.
	/// </summary>
	private string curPetID = string.Empty;
	private UIPetScroller.ItemType curType;
	private GameObject curPetModel;
	
    void Awake()
	{
		UIPetScroller.onFocusEventHandler += OnFocusPetEventHandler;
		
		EventNotificationCenter.GetInstance().AddListener(((short)GUINetEventType.FEED_PET_SUCCESS).ToString(), OnFeedSuccessEventHandler);
		EventNotificationCenter.GetInstance().AddListener(((short)GUINetEventType.UPGRADE_PET_SUCCESS).ToString(), OnUpgradeSuccessEventHandler);
		EventNotificationCenter.GetInstance().AddListener<string, MiniJson.JsonValue>(((short)GUINetEventType.HATCH_PET_SUCCESS).ToString(), OnHatchSuccessEventHandler);
		EventNotificationCenter.GetInstance().AddListener<string>(((short)GUINetEventType.FREE_PET_SUCCESS).ToString(), OnFreeSuccessEventHandler);
		EventNotificationCenter.GetInstance().AddListener(((short)GUINetEventType.REFRESH_PET_SKILL_SUCCESS).ToString(), OnRefreshSuccessEventHandler);
		EventNotificationCenter.GetInstance().AddListener<string, bool>(((short)GUIClientEventType.FIGHT_CHANGED).ToString(), OnFightEventHandler);
		IsFight.gameObject.SetActive(false);
	} 
	
	void OnDestroy()
	{
		UIPetScroller.onFocusEventHandler -= OnFocusPetEventHandler;
		
		EventNotificationCenter.GetInstance().RemoveListener(((short)GUINetEventType.FEED_PET_SUCCESS).ToString(), OnFeedSuccessEventHandler);
		EventNotificationCenter.GetInstance().RemoveListener<string>(((short)GUINetEventType.FREE_PET_SUCCESS).ToString(), OnFreeSuccessEventHandler);
		EventNotificationCenter.GetInstance().RemoveListener(((short)GUINetEventType.UPGRADE_PET_SUCCESS).ToString(), OnUpgradeSuccessEventHandler);
		EventNotificationCenter.GetInstance().RemoveListener<string, MiniJson.JsonValue>(((short)GUINetEventType.HATCH_PET_SUCCESS).ToString(), OnHatchSuccessEventHandler);
		EventNotificationCenter.GetInstance().RemoveListener(((short)GUINetEventType.REFRESH_PET_SKILL_SUCCESS).ToString(), OnRefreshSuccessEventHandler);
		EventNotificationCenter.GetInstance().RemoveListener<string, bool>(((short)GUIClientEventType.FIGHT_CHANGED).ToString(), OnFightEventHandler);
	}
	
	private void OnFocusPetEventHandler(GameObject go, UIPetScroller.ItemType type)
	{
		// A null object means nothing is focused, so the panel hides itself.
		if (go)
		{
			this.gameObject.SetActive(true);
			
			curPetID = go.name;
			curPetModel = go;
			curType = type;
		
			UpdatePetDesc();
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
	
	private void UpdatePetDesc()
	{
        // If the pet is missing from PetsCache or PetConfigTable, the labels keep their previous
        // values.
        if (curType == UIPetScroller.ItemType.Pet)
        {
            PetInfo curInfo = null;

            if (PetManager.Instance.PetsCache.TryGetValue(curPetID, out curInfo))
            {
				IsFight.gameObject.SetActive(curInfo.IsFight);
				
                PetConfig config;

                if (PetManager.Instance.PetConfigTable.TryGetValue(curInfo.PetID, out config))
                {
                    descObj.SetActive(true);
					
                    string name = config.PetName;
                    int curLv = curInfo.Lv;
					int quality = config.Quality;
					
					if (null != starObj)
					{
						// The old star's local position is kept so the replacement, chosen by
						// quality, sits in the same place.
						Vector3 offset = new Vector3(starObj.transform.localPosition.x, starObj.transform.localPosition.y, starObj.transform.localPosition.z);
						Destroy(starObj);
						starObj = NGUITools.AddChild(descObj, (GameObject)Resources.Load(GlobalConfig.GetSailorStarPrefab(quality)));
						starObj.transform.localPosition = offset;
					}
					
					// The next level's UpgradeLvLimit is used as the experience target, capped at
					// level 10. For example, Lv 4 reads level 5's limit, and Lv 10 reads level
					// 10's own.
					int tempLv = curLv + 1 > 10 ? curLv : curLv + 1;
					
                    PetLvConfig forLvConfig = PetManager.Instance.GetLevelConfig(tempLv, curInfo.PetID);
							
                    // 1 is the fallback target when no level config exists, which also keeps the
                    // divisor above zero.
                    int totalExp = 1;

                    if (forLvConfig != null)
                    {
                        totalExp = forLvConfig.UpgradeLvLimit;
                    }

                    int curExp = curInfo.CurExp;

                    labPetName.text = name;
                    labLv.text = curLv.ToString();
                    labExp.text = curExp + "/" + totalExp;

                    Debug.Log(curExp + " exp is " + totalExp);
                    UpdateBar(curExp, totalExp);
                }
            }
        }
        else if (curType == UIPetScroller.ItemType.Egg)
		{
			IsFight.gameObject.SetActive(false);
			descObj.SetActive(false);
			
			// Egg ID "2002" gets the high-egg name; every other egg gets the plain egg name.
			if (curPetID == "2002")
			{
			    labPetName.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_high_egg.ToString());
			}
			else
			{
				labPetName.text = LanguageManager.GetInstance().GetText(LanguagePetKey.pet_egg.ToString());
			}
		}
	}
	
	/// <summary>
	/// Divides current by total experience, clamps the result to 0..1 and scales it by barLen. For
	/// example, 30/120 gives 0.25, so the x scale is 36.25. A total of 0 is treated as 1.
	/// </summary>
	private void UpdateBar(float curExp, float totalExp) 
	{
		totalExp = totalExp == 0f ? 1f : totalExp;
		
		float rate = curExp/totalExp;
		rate = rate > 1f ? 1f : rate;
		rate = rate < 0f ? 0f : rate;
		
		Vector3 vector = bar.transform.localScale;
		bar.transform.localScale = new Vector3(barLen * rate, vector.y, vector.z);
	}
	
	private void OnFeedSuccessEventHandler()
	{
		UpdatePetDesc();
		
		if (null != curPetModel)
		{
			StartCoroutine(_Happy());
		}
	}
	
	/// <summary>
	/// Plays "happy" once, yields one frame at a time while it runs, then crossfades to "stand" if
	/// that clip exists.
	/// </summary>
	IEnumerator _Happy()
	{
		Animation anim = curPetModel.GetComponentInChildren<Animation>();
		
		if (null != anim["happy"])
		{
			anim["happy"].wrapMode = WrapMode.Once;
			anim.CrossFade("happy");
			
			while(anim.IsPlaying("happy"))
			{
				yield return 0;
			}
		}
		
		if (null != anim["stand"]) anim.CrossFade("stand");
	}

	private void OnUpgradeSuccessEventHandler()
	{
	    UpdatePetDesc();
	}
	
	/// <summary>
	/// The hatched pet becomes the shown pet, with type Pet; curPetModel is left unchanged.
	/// </summary>
	private void OnHatchSuccessEventHandler(string petID, MiniJson.JsonValue jsonData)
	{
		if (!string.IsNullOrEmpty(petID))
		{
			curPetID = petID;
			curType = UIPetScroller.ItemType.Pet;
			UpdatePetDesc();
		}
	}
	
	void OnRefreshSuccessEventHandler ()
	{
		// Redraws only when the refreshed pet is the one on display.
		if (!string.IsNullOrEmpty(PetManager.Instance.CurRefreshPetID) && curPetID == PetManager.Instance.CurRefreshPetID)
		{
		    UpdatePetDesc();
		}
	}
	
	/// <summary>
	/// The freed id is ignored; the panel hides only when the scroller has no IDs left.
	/// </summary>
	void OnFreeSuccessEventHandler (string id)
	{
		bool deactive = false;
		
		if (scroller.IDList.Count == 0) deactive = true;
		
		this.gameObject.SetActive(!deactive);
	}
	
	void OnFightEventHandler (string id, bool isFight)
	{
		// With no event id or no pet shown, the marker is cleared.
		if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(curPetID))
		{
			IsFight.gameObject.SetActive(false);
			return;
		}
		
		if (curPetID == id)
		{
			IsFight.gameObject.SetActive(isFight);
		}
	}
}
