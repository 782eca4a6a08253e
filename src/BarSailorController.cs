/*
 * Builds one sailor slot for the bar screen. The three-argument Create loads the filled panel,
 * attaches it to the parent and calls Init. Init stores the sailor and callback, assembles the
 * sailor view and shows the coin cost if the prefab has a coin label. The one-argument Create
 * loads an empty placeholder and skips Init, so its sailor and callback stay null.
 */
using MiniJson;
using UnityEngine;

public class BarSailorController : MonoBehaviour
{
	private static string GUI_PATH = "GUI/Sailor/BarSailorPanel";
	private static string NO_ITEM_GUI_PATH = "GUI/Sailor/BarNoSailorPanel";
	
	public Transform coinTrans;

	public delegate void BarSailorDelegate (BarSailorController item);
	
	private SailorInfo sailor_;
	/// <summary>
	/// Defaults to 0 until SetIndex is called.
	/// </summary>
	private int index_;
	private BarSailorDelegate callback_;

	public static BarSailorController Create (SailorInfo sailor, BarSailorDelegate callback, GameObject parent)
	{
		GameObject obj = Instantiate (Resources.Load (GUI_PATH)) as GameObject;
		NGUIUtility.SetParent (obj, parent);
		BarSailorController controller = obj.GetComponent<BarSailorController> ();
		controller.Init (sailor, callback);
		return controller;
	}

	public static BarSailorController Create (GameObject parent)
	{
		GameObject obj = Instantiate (Resources.Load (NO_ITEM_GUI_PATH)) as GameObject;
		NGUIUtility.SetParent (obj, parent);
		BarSailorController controller = obj.GetComponent<BarSailorController> ();
		return controller;
	}

	private void Init (SailorInfo sailor, BarSailorDelegate callback)
	{
		sailor_ = sailor;
		callback_ = callback;
		SailorUtility.Assemble (transform, sailor_);
		if (coinTrans != null) {
			NGUIUtility.SetLabelText (sailor.GetCostCoin ().ToString (), coinTrans);
		}
	}
	
	public SailorInfo GetSailor ()
	{
		return sailor_;
	}

	public void SetIndex (int val)
	{
		index_ = val;
	}
	
	public int GetIndex ()
	{
		return index_;
	}
	
	public void OnButtonDown (GameObject sender)
	{
		// Placeholder slots have no callback, so tapping them does nothing.
		if (callback_ == null) {
			return;
		}
		callback_ (this);
	}

	public void End ()
	{
		// Detaches before the deferred Destroy so the parent no longer lists this child during the
		// current frame.
		transform.parent = null;
		Destroy (gameObject);
	}
}
