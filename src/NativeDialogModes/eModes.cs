/*
 * Defines two dialog modes in the NativeDialogModes namespace, fixed to the integer values 0 and
 * 1.
 */
using UnityEngine;
using System.Runtime.CompilerServices; 



	namespace NativeDialogModes
	    {
	        public enum eModes
	        {
	            WEBVIEW_DIALOG_MODE          = 0,
	            FAST_APP_SWITCH_SHARE_DIALOG = 1
	        };
	    }
