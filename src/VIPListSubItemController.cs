/*
 * Instantiates a single text line of the VIP list under a given parent, sets its local z to -1
 * while keeping x and y, and writes the content into its label.
 */
using UnityEngine;

public class VIPListSubItemController : MonoBehaviour
{
	public Transform labelTrans;
	
	private static string GUI_PATH = "GUI/User/VIPListSubItem";
	
	public static VIPListSubItemController Create(string content,GameObject parent)
	{
		GameObject itemObj = Object.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		NGUIUtility.SetParent(itemObj,parent);
		Vector3 pos = itemObj.transform.localPosition;
		pos.z = -1;
		itemObj.transform.localPosition = pos;
		
		VIPListSubItemController controller = itemObj.GetComponent<VIPListSubItemController>();
		controller.Init(content);
		return controller;
	}
	
	private void Init(string content)
	{
		NGUIUtility.SetLabelText(content,labelTrans);
	}
}
