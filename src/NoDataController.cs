/*
 * Create instantiates the no-data panel prefab under a parent and sets its local z to -1. End
 * detaches the panel, then destroys it.
 */
using UnityEngine;

public class NoDataController : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Global/NoDataPanel";

	public static NoDataController Create(GameObject parent)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(obj, parent);
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);
		return obj.GetComponent<NoDataController>();
	}

	public void End()
	{
		transform.parent = null;
		Destroy(gameObject);
	}
}
