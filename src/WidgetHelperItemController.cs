/*
 * Instantiates one help row prefab, fills its two labels and sizes its box collider to fit the
 * label text.
 */
using UnityEngine;

public class WidgetHelperItemController : MonoBehaviour {

	private static string GUI_PATH = "GUI/WidgetHelper/WidgetHelperItem";
	public UILabel lbValue;
	public UILabel lbContent;
	public static WidgetHelperItemController Create(WidgetHelperSubInfo info)
	{ 
		GameObject obj = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		WidgetHelperItemController ctrl = obj.GetComponent<WidgetHelperItemController>();
		ctrl.Init(info);
		return ctrl;
	}
	
	public void Init(WidgetHelperSubInfo info)
	{ 
		lbValue.text = info.GetTitle();
		lbContent.text = info.GetContent();
		ReSizeBoxCollider();
	}
	//Call Once when item controller created.
	public void ReSizeBoxCollider()
	{
		BoxCollider collider = gameObject.collider as BoxCollider;
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		// The height is 20 plus each label's scaled height, and the center keeps the top edge at
		// y=40: labels of 30 and 50 give a size of 100 and a center of -10, spanning 40 down to
		// -60.
		float size = 20;
		foreach(UILabel label in labels) 
		{
			size += label.relativeSize.y * label.transform.localScale.y;
		}
		collider.center = new Vector3(0,-size/2f+40f,0);
		collider.size = new Vector3(collider.size.x,size,1);
	}
}
