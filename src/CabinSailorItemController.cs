/*
 * List item for picking a sailor for a cabin. Create instantiates the prefab under a parent at a
 * position and calls Init. Start localizes the two recruit labels. A button press goes to the
 * callback set by SetCallback. Selecting a working sailor calls OnFireSailor, and a successful
 * fire updates sailor data and currency, then runs the list refresh callback.
 */
using UnityEngine;

public class CabinSailorItemController : SailorListItemController 
{
	public Transform recruitButtonLabelTrans;
	
	private CabinSailorDelegate callback_;
	private static string GUI_PATH = "GUI/Cabin/CabinSailorItem";
	
	public static new CabinSailorItemController Create(GameObject parent, Vector3 position) 
	{
		GameObject go = Instantiate(Resources.Load(CabinSailorItemController.GUI_PATH)) as GameObject;
		
		NGUIUtility.SetParent(go, parent);
		go.transform.localPosition = position;
		
		CabinSailorItemController cabinSailorController = go.GetComponent<CabinSailorItemController>();
		cabinSailorController.Init();
		
		return cabinSailorController;
	}
	
	public override void Start() 
	{
		base.Start();
		
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_employ_verb"), recruitLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_employ_verb"), recruitButtonLabelTrans);
	}
	
	public void SetCallback(CabinSailorDelegate callback)
	{
		callback_ = callback;
	}
	
	public override void OnSelectSailor(GameObject target) {
		// Selecting a sailor who is not working does nothing here.
		if (sailor_.IsWorking()) 
		{
			OnFireSailor();
		}
	}
	
	public override void OnButtonDown(GameObject sender) 
	{
		// With no callback set, a press is ignored.
		if (callback_ == null) 
		{
			return;
		}
		
		callback_(this);
	}

	protected override void OnFireSuccess(MiniJson.JsonValue json) 
	{
		SailorManager.GetInstance().FireSailor(sailor_);
		
		NetUtility.ProcessCurrency(json, true);

		if (refreshCallback_ != null) {
			refreshCallback_();
		}
	}
	
	public delegate void CabinSailorDelegate(CabinSailorItemController item);
}
