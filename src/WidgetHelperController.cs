/*
 * Builds a help panel for one config key from a prefab: Create instantiates it, and Init looks the
 * key up in WidgetHelperManager, sets the title and adds one item row per sub-entry to the table.
 * AssignHideMask only takes effect if it is called before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetHelperController : UIRootComponent {

	private static string GUI_PATH = "GUI/WidgetHelper/WidgetHelperPanel";
	private static string TITLE_FORMAT = "[eea642]{0}[-]";
	private WidgetHelperInfo info_;
	private List<WidgetHelperItemController> items_ = new List<WidgetHelperItemController>();
	public UILabel lbTitle;
	public UITable uiTable;
	public bool isHideMask_ = false;
	public static WidgetHelperController Create(string key)
	{ 
		GameObject obj = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		WidgetHelperController ctrl = obj.GetComponent<WidgetHelperController>();
		ctrl.Init(key);
		return ctrl;
	}
	
	public void Init(string key)
	{ 
		SetFinalDepth(-800f);
		info_ = WidgetHelperManager.GetInstance().GetData(key);
		// For an unknown key or an empty config, the panel keeps its prefab title and gets no
		// rows; the logged ID is the manager's current key, not the key passed in.
		if(info_ == null) {
			Debug.Log(string.Format("Current Cabin ID :{0},but not found in Json",WidgetHelperManager.GetInstance().GetCurKey() ));
			return;
		} 
		lbTitle.text = string.Format(TITLE_FORMAT, info_.GetTitle());
		Reflect();
	}

	public void AssignHideMask()
	{
		isHideMask_ = true;
	}
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		if (isHideMask_) { CloseMaskLayer(); }
	}
	//Do just once in the process of create a controller.
	public void Reflect()
	{
		List<WidgetHelperSubInfo> datas = info_.GetData();
		foreach(WidgetHelperSubInfo  info in datas  )
		{
			WidgetHelperItemController ctrl =  WidgetHelperItemController.Create(info);
			items_.Add(ctrl);
			NGUIUtility.SetParent(ctrl.gameObject,uiTable.gameObject);
		}
		// Rows are all parented first so the table is laid out only once.
		uiTable.Reposition();
	}
	//Btn Event
	public void OnBtnDown()
	{
		EndWithMask();
	}
}
