/*
 * One label and value status row. Create instantiates the prefab under the parent, and Init writes
 * both texts.
 */
using UnityEngine;

public class HelpTipItemController : MonoBehaviour {
	
	private const string GUI_PATH = "GUI/Help/HelpTipItem";
	
	public Transform contentTrans;
	public Transform valueTrans;
	
	public static HelpTipItemController Create(string content, string val, GameObject parent) {
		GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(go, parent);
		
		go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1f);
		
		HelpTipItemController controller = go.GetComponent<HelpTipItemController>();
		controller.Init(content, val);
		
		return controller;
	}
	
	public void Init(string content, string val) {
		NGUIUtility.SetLabelText(content, contentTrans);
		NGUIUtility.SetLabelText(val, valueTrans);
	}
	
	/// <summary>
	/// Detaching first removes the row from its parent's children immediately, because Destroy
	/// completes later in the frame, so a later table reposition skips it.
	/// </summary>
	public void End() {
		transform.parent = null;
		Destroy(gameObject);
	}
}
