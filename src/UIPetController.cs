/*
 * Runs a pet window with three tab buttons (pet, skill, fight) and a close button. When a tab
 * click changes the selection, OnSelectedEventHandler swaps the highlighted sprite and
 * OPEN_PAGE_EVENT is broadcast with a page-name string, so listeners can show that page. While
 * PetManager.Instance.CurRefreshSkillID is not -1, the close, pet and fight buttons first open a
 * confirm dialog, and confirming clears the four CurRefresh fields before going on. The skill and
 * fight tabs show a tip instead of opening when PetsCache is empty. The three page prefabs are
 * created on the "NextFrame" event, with only the pet page active.
 */
using UnityEngine;

public class UIPetController : MonoBehaviour 
{
	/// <summary>
	/// The broadcast payload is "PET_PAGE", "PET_SKILL_PAGE" or "PET_FIGHT_PAGE".
	/// </summary>
	public const string OPEN_PAGE_EVENT = "OPEN_PAGE_EVENT";
	
	public GameObject btnPetPage;
	public GameObject btnSkillPage;
	public GameObject btnFightPage;
	public GameObject btnClose;
	
	public LanguageTitlesTextPair petName;
	public LanguageTitlesTextPair petSkill;
	public LanguageTitlesTextPair petFight;
	public LanguageBasicTextPair labClose;
		
	public GameObject petPagePrefab;
	public GameObject skillPagePrefab;
	public GameObject fightPagePrefab;
	
	/// <summary>
	/// The tab currently drawn as pressed; the setup call in Awake points it at btnPetPage.
	/// </summary>
	private GameObject curSelectedBtn;
	
	void Awake()
	{
		UIEventListener.Get(btnClose).onClick += delegate(GameObject go) {
			// Any value other than -1 means a skill refresh is still pending, so closing asks the
			// player to give it up first.
			if(PetManager.Instance.CurRefreshSkillID != -1)
			{
				ConfirmDlg dlg = ConfirmDlg.CreateConfirm(
					delegate (GameObject sender) {
						// Resetting all four fields puts PetManager back to "no refresh pending",
						// so later checks against -1 pass.
						PetManager.Instance.CurRefreshPetID = string.Empty;
						PetManager.Instance.CurRefreshSkillSlot = -1;
						PetManager.Instance.CurRefreshSkillID = -1;
						PetManager.Instance.CurRefreshSkillProp = -1;
						
						// In this branch the window ends only inside the confirm callback.
						GetComponent<UIRootComponent>().End();
					}, 
					null, 
					LanguageManager.GetInstance().GetText(LanguagePetKey.pet_give_up_learn.ToString()), 
					true);
				dlg.SetIsHideMaskLayer(false);
				dlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);	
			}
			else
			{
				GetComponent<UIRootComponent>().End();
			}
		};
				
		UIEventListener.Get(btnPetPage).onClick += delegate(GameObject go) {
			if(PetManager.Instance.CurRefreshSkillID != -1)
			{
				ConfirmDlg dlg = ConfirmDlg.CreateConfirm( 
					delegate (GameObject sender) {
						PetManager.Instance.CurRefreshPetID = string.Empty;
						PetManager.Instance.CurRefreshSkillSlot = -1;
						PetManager.Instance.CurRefreshSkillID = -1;
						PetManager.Instance.CurRefreshSkillProp = -1;
						
						// If the tab clicked is already selected, confirming still drops the
						// pending refresh but neither re-highlights the tab nor rebroadcasts.
						if (curSelectedBtn != go)
						{
							OnSelectedEventHandler(go, true);
							EventNotificationCenter.GetInstance().Broadcast(OPEN_PAGE_EVENT, "PET_PAGE");
						}
					}, 
					null, 
					LanguageManager.GetInstance().GetText(LanguagePetKey.pet_give_up_learn.ToString()), 
					true);
				dlg.SetIsHideMaskLayer(false);
				dlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);	
			}
			else
			{
				if (curSelectedBtn != go)
				{
					OnSelectedEventHandler(go, true);
					EventNotificationCenter.GetInstance().Broadcast(OPEN_PAGE_EVENT, "PET_PAGE");
				}
			}
		};
		
		// The skill tab has no pending-refresh confirmation; it only requires at least one cached
		// pet.
		UIEventListener.Get(btnSkillPage).onClick += delegate(GameObject go) {
			if (curSelectedBtn != go)
			{
				if (PetManager.Instance.PetsCache.Count <= 0)
				{
					//000044=你还没有任何宠物，快去抓取吧。
					WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_no_pets_tip.ToString()));
				}
				else
				{
					OnSelectedEventHandler(go, true);
	                EventNotificationCenter.GetInstance().Broadcast(OPEN_PAGE_EVENT, "PET_SKILL_PAGE");
				}
			}
		};
		
        UIEventListener.Get(btnFightPage).onClick += delegate(GameObject go) {
			// In the confirm path below, the fight page opens without the empty-PetsCache check
			// that the else branch applies.
			if(PetManager.Instance.CurRefreshSkillID != -1)
			{
				ConfirmDlg dlg = ConfirmDlg.CreateConfirm(
					delegate (GameObject sender) {
						PetManager.Instance.CurRefreshPetID = string.Empty;
						PetManager.Instance.CurRefreshSkillSlot = -1;
						PetManager.Instance.CurRefreshSkillID = -1;
						PetManager.Instance.CurRefreshSkillProp = -1;
						
						if (curSelectedBtn != go)
						{
							OnSelectedEventHandler(go, true);
							EventNotificationCenter.GetInstance().Broadcast(OPEN_PAGE_EVENT, "PET_FIGHT_PAGE");
						}
					}, 
					null, 
					LanguageManager.GetInstance().GetText(LanguagePetKey.pet_give_up_learn.ToString()), 
					true);
				dlg.SetIsHideMaskLayer(false);
				dlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);	
			}
			else
			{
				if (curSelectedBtn != go)
				{
					if (PetManager.Instance.PetsCache.Count <= 0)
					{
						//000044=你还没有任何宠物，快去抓取吧。
						WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguagePetKey.pet_no_pets_tip.ToString()));
					}
					else
					{
						OnSelectedEventHandler(go, true);
						EventNotificationCenter.GetInstance().Broadcast(OPEN_PAGE_EVENT, "PET_FIGHT_PAGE");
					}
				}
			}
		};
		
		// The pet tab starts highlighted, so clicking it does nothing until another tab has been
		// chosen.
		OnSelectedEventHandler(btnPetPage, true);
			
		// Pages are built when "NextFrame" fires rather than directly in Awake; the instance ID is
		// passed as the listener key.
		GetComponent<UIRootComponent>().AddEventListener("NextFrame", (GameObject go) => {
			InitUI();
		}, GetInstanceID().ToString());
		
		labClose.Refresh();
		petName.Refresh();
		petSkill.Refresh();
		petFight.Refresh();
	}
	
	private void InitUI()
	{
		// AddChild instantiates each prefab under this window; all three pages exist at once and
		// are switched only by their active state.
		GameObject petPage = NGUITools.AddChild(this.gameObject, petPagePrefab);
		GameObject skillPage = NGUITools.AddChild(this.gameObject, skillPagePrefab);
		GameObject fightPage = NGUITools.AddChild(this.gameObject, fightPagePrefab);
		petPage.SetActive(true);
		skillPage.SetActive(false);
		fightPage.SetActive(false);
	}
	
	/// <summary>
	/// Returns at once if go is already selected. Otherwise the previous tab's sprite goes back to
	/// "dialog_button_4", and go gets the pressed or plain sprite by selected. curSelectedBtn moves
	/// only when go has a UISprite child; every caller here passes true.
	/// </summary>
	private void OnSelectedEventHandler(GameObject go, bool selected) 
	{
		UISprite btn = null;
		
		if (curSelectedBtn == go)
		{
			return;
		}
		
		// A Unity object tests false when null or destroyed, so the first call skips resetting a
		// previous tab.
		if (curSelectedBtn)
		{
			btn = curSelectedBtn.GetComponentInChildren<UISprite>();
			btn.spriteName = "dialog_button_4";
		}
	
		btn = go.GetComponentInChildren<UISprite>();
		
		if (btn != null) 
		{
			btn.spriteName = selected ? "dialog_button_4_pressed" : "dialog_button_4";
			curSelectedBtn = go;
		}
	}
}
