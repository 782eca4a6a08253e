/*
 * Shows one cumulative sign-in reward box: a label plus an icon tinted white when DisplayBox gets
 * true and grey otherwise.
 */
using UnityEngine;

public class SignInBoxController : MonoBehaviour {
    public Transform labelTrans;
    public Transform boxIconTrans;
	
	public void SetLabel(string val) {
        NGUIUtility.SetLabelText(val, labelTrans);
    }

	public void DisplayBox(bool val) {
		if(val) {
			NGUIUtility.SetWidgetColor(Color.white, boxIconTrans);
		} else {
			NGUIUtility.SetWidgetColor(Color.grey, boxIconTrans);
		}
	}
}
