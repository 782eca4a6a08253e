/*
 * Builds one row of a cabin's sailor list and lets the player hire the sailor into that cabin or
 * dismiss them. Create instantiates the prefab and parents it, and Init draws the sailor and sets
 * the action label from whether the sailor is working. A tap goes through OnSelectItem, which
 * sends a fire or employ request over the socket. The matching success handler settles currency
 * from the reply and updates SailorManager; for hiring, it also runs the callback set with
 * SetFinalCallback.
 */
using UnityEngine;
using MiniJson;

public class CabinSailorListItemController : MonoBehaviour {
	public Transform employTrans;

	public GameObject perfectJobObj;

	private SailorInfo sailor_;
	private CabinInfo cabin_;

	private static string GUI_PATH = "GUI/Sailor/CabinSailorListItem";
	public static CabinSailorListItemController Create(SailorInfo sailor,CabinInfo cabin, GameObject parent) {
		GameObject gameObj = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		// Parenting comes before the z change, so the -1 is applied in the parent's local space.
		NGUIUtility.SetParent(gameObj, parent);
		Vector3 pos = gameObj.transform.localPosition;
		pos.z = -1;
		gameObj.transform.localPosition = pos;
		CabinSailorListItemController controller = gameObj.GetComponent<CabinSailorListItemController>();
		controller.Init(sailor, cabin);
		return controller;
	}
	
	private void Init(SailorInfo sailor, CabinInfo cabin) {
		sailor_ = sailor;
		cabin_ = cabin;
		
		SailorUtility.Assemble(transform, sailor_);
		// The label offers the action available now: a working sailor offers fire, an idle one
		// offers employ, each with its own color.
		if(sailor_.IsWorking()) {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_fire_verb"),employTrans);
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().fireSailorColor,employTrans);
		} else {
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_employ_verb"),employTrans);
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().employSailorColor,employTrans);
		}

		// The dream-work marker is set only here, from the sailor's state when the row is built.
		if (sailor_.IsAtDreamWork ()) {
			perfectJobObj.SetActive(true);
		} else {
			perfectJobObj.SetActive(false);
		}
	}
	
	/* item is selected.
	 * */
	public void OnSelectItem(GameObject target) {
		// The same tap toggles between firing and hiring, depending on the sailor's current
		// working state.
		if(sailor_.IsWorking()) {
			//Fire Sailor
			OnFireSailor();
		} else {
			//Employ
			OnRequestEmploy();
		}
	}
	
	private void OnFireSailor() {
		// Nothing changes locally until the server replies and OnFireSuccess runs.
		SocketNetCommand command = new SocketNetCommand((short)NetProtocol.KTRequestFireSailor, OnFireSuccess);
		command.AddField("id", sailor_.GetID());
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnFireSuccess(JsonValue json) {
		//Manager Currency
		NetUtility.ProcessCurrency(json);
		//Local Sailor Managment
		SailorManager.GetInstance().FireSailor(sailor_);
		
		// After the manager marks the sailor fired, the row is redrawn and flipped to the employ
		// action, so the next tap hires instead of firing again.
		SailorUtility.Assemble(transform, sailor_);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_employ_verb"),employTrans);
		NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().employSailorColor,employTrans);
	}
	
	public void OnRequestEmploy() {
		// A sailor out on an adventure can't be moved: the player sees a tip and no request is
		// sent.
		if(sailor_.GetIsRisking()) {
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_divide_sailor_in_adventure"));
			return ;
		}
		
		SocketNetCommand command = new SocketNetCommand((short)NetProtocol.KTRequestEmploySailor, OnEmploy);
		command.AddField("id", sailor_.GetID());
		// workCabinId is this row's cabin index, so hiring places the sailor into the cabin the
		// list was opened for.
		command.AddField("workCabinId", cabin_.GetIndex());
		SocketManager.GetInstance().Send(command);
	}
	
	public void OnEmploy(JsonValue json) {
		//Manager Currency
		NetUtility.ProcessCurrency(json);
		
		SailorManager.GetInstance().EmploySailor(sailor_, cabin_);

		// Unlike firing, the row's label isn't changed here; the optional callback is the only
		// follow-up, and it is skipped when none was set.
		if(finalCallback_!=null){
			finalCallback_();
		}
	}



	public void SetFinalCallback(SystemDelegate.VoidDelegate callback){
		finalCallback_ = callback;
	}

	public SailorInfo GetSailor(){
		return sailor_;
	}

	SystemDelegate.VoidDelegate finalCallback_;
	SocketNetCommand loadCommand_;
}
