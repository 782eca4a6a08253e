/*
 * Shows one pet slot in a fight list and keeps its selected marker in step with fight-state
 * events. Awake subscribes to a string-and-bool event keyed by the text of 23407, and OnDestroy
 * unsubscribes. InitItem fills the slot from a PetInfo or blanks it on null. Matching events then
 * toggle the marker.
 */
using UnityEngine;

public class UIFightPetItem : MonoBehaviour {
    public GameObject prefab;

    public PetInfo petInfo;

    public UILabel labPetLv;

    public GameObject lv;

    private string id;

    public string ID {
        get {
            return id;
        }
    }

    public UISprite skillIcon;
	
	public UISprite seletedIcon;

    // Use this for initialization
    void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener<string,bool>(((short)23407).ToString(), OnFightEventHandler);

    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<string, bool>(((short)23407).ToString(), OnFightEventHandler);
    }

    void OnFightEventHandler(string id, bool isFight) {
        // Only events for the pet this slot was last filled with change its marker.
        if (this.id == id)
        {
            if (isFight)
            {
				seletedIcon.gameObject.SetActive(true);
            }
            else
            {
                seletedIcon.gameObject.SetActive(false);
            }
        }
    }

    public void InitItem(PetInfo petInfo)
    {
        // A null pet hides the skill icon, marker and level, and leaves id unchanged.
        if (petInfo == null)
        {
            skillIcon.gameObject.SetActive(false);
			seletedIcon.gameObject.SetActive(false);
            lv.SetActive(false);
            this.petInfo = null;
            return;
        }
        this.petInfo = petInfo;
        lv.SetActive(true);
        labPetLv.text = petInfo.Lv.ToString();
        id = petInfo.ID;
        if (petInfo.IsFight)
        {
			seletedIcon.gameObject.SetActive(true);
        }
        else
        {
			seletedIcon.gameObject.SetActive(false);
        }
		
		skillIcon.gameObject.SetActive(true);
		 // The sprite is looked up by the pet's PetID as text.
		 skillIcon.spriteName = petInfo.PetID.ToString();
    }
}
