/*
 * List entry for one help topic. Create instantiates the prefab under the parent, and Init stores
 * the entry and the callback and shows the title. A button press passes this item to the callback,
 * which reads the entry back through GetData.
 */
using UnityEngine;

public class HelpItemController : ListItemController {

	public delegate void HelpItemDelegate(HelpItemController item);

	private const string GUI_PATH = "GUI/Help/HelpItem";

	public Transform labelTrans;

	private HelpTipInfo item_;
	
	private HelpItemDelegate helpItemcallback_;
	
	public static HelpItemController Create(HelpTipInfo helpInfo, HelpItemDelegate callback, GameObject parent) {
		GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(go, parent);
		
		go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1f);
		
		HelpItemController controller = go.GetComponent<HelpItemController>();
		controller.Init(helpInfo, callback);
		
		return controller;
	}
	
	public void Init(HelpTipInfo helpInfo, HelpItemDelegate callback) {
		item_ = helpInfo;
		helpItemcallback_ = callback;
		
		NGUIUtility.SetLabelText(item_.GetTitle(), labelTrans);
	}

	public HelpTipInfo GetData() {
		return item_;
	}

	public override void OnButtonDown (GameObject sender) {
		// With no callback, the press is ignored.
		if(helpItemcallback_ == null) return;
		
		helpItemcallback_(this);
	}

	/// <summary>
	/// Detaches before Destroy so the parent grid stops counting this item immediately.
	/// </summary>
	public override void End() {
		transform.parent = null;
		Destroy(gameObject);
	}
}
