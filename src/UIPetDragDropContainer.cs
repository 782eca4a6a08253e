/*
 * Shows one fight slot as either a pet icon or an empty-slot marker. UpdateContainer records a pet
 * ID and asks PetManager to pull its fight info. When FIGHT_CHANGED later arrives for that same
 * ID, SetContainer fills or empties the slot. InitContainer fills the slot directly from a
 * PetInfo, and clicking a slot whose petType is 2 shows a limit tip.
 */
using UnityEngine;

public class UIPetDragDropContainer : MonoBehaviour 
{
	/// <summary>
	/// The pet ID this slot holds or is waiting on; FIGHT_CHANGED events for any other ID are
	/// ignored.
	/// </summary>
	private string curID;
	
	public int petType;
	public UISprite skillIcon;
	public PetInfo petInfo;
	public GameObject slotType;
	
	void Awake()
	{
		EventNotificationCenter.GetInstance().AddListener<string, bool>(((short)GUIClientEventType.FIGHT_CHANGED).ToString(), OnFightEventHandler);
		UIEventListener.Get(base.gameObject).onClick += delegate(GameObject sender) {
			if(petType == 2)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_climb_limit.ToString()));
			}
		};
	}
	
	void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener<string, bool>(((short)GUIClientEventType.FIGHT_CHANGED).ToString(), OnFightEventHandler);
	}
	
	public void InitContainer(PetInfo info)
	{
		if (info == null)
		{
			skillIcon.gameObject.SetActive(false);
			slotType.SetActive(true);
			petInfo = null;
		}
		else
		{
			petInfo = info;
			skillIcon.gameObject.SetActive(true);
			slotType.SetActive(false);
			// The icon sprite is named by the pet's PetID.
			skillIcon.spriteName = info.PetID.ToString();
		}
	}
	
	public void UpdateContainer(string petID, int isFight)
	{
		if (!string.IsNullOrEmpty(petID))
		{
			curID = petID;
		    PetManager.Instance.PullFightPetInfo(petID, isFight);
		}
	}
	
	void OnFightEventHandler (string id, bool isFight)
	{
		// After SetContainer(null), curID is empty, so events carrying an empty id still match.
		if (id != curID) return;
		
		if (isFight)
		{
			SetContainer(id);
		}
		else
		{
			SetContainer(null);
		}
	}
	
	public void SetContainer(string petID)
	{
		if (string.IsNullOrEmpty(petID))
		{
		    petInfo = null;
			curID = string.Empty;
			slotType.SetActive(true);
			skillIcon.gameObject.SetActive(false);
		}
		else
		{
		    curID = petID;
			// petID must already be a key in PetsCache.
			petInfo = PetManager.Instance.PetsCache[curID];
			slotType.SetActive(false);
			skillIcon.gameObject.SetActive(true);
		    skillIcon.spriteName = petInfo.PetID.ToString();
		}
	}
}
