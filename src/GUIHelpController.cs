/*
 * Help panel that ends itself when it is clicked.
 */
using UnityEngine;

public class GUIHelpController : UIComponent {
	
	public void OnClick() {
		End();
	}
}
