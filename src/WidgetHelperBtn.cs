using UnityEngine;

/// <summary>
/// @Script add to the btn of the helper button to handle the event response
/// </summary>
public class WidgetHelperBtn : MonoBehaviour
{
    /// <summary>
    /// must	for the position of widgethlper-btn
    /// </summary>
    public GameObject btnObj;

    /// <summary>
    /// will hide mask
    /// </summary>
    public bool isHideMask = false;
#region event response func
    /// <summary>
    /// The parent's key is pushed first so the help panel opens for this button's context and not
    /// the last key set.
    /// </summary>
    public void OnWidgetHelperBtnClicked()
    {
        WidgetHelperBtnAdd sWidgetHelperBtnAdd = transform.parent.GetComponent<WidgetHelperBtnAdd>();
        if (sWidgetHelperBtnAdd)
        {
            sWidgetHelperBtnAdd.SetCurKey();
 
        }
        // isHideMask asks the opened panel to hide its mask.
        WidgetHelperController helper = WidgetHelperController.Create(WidgetHelperManager.GetInstance().GetCurKey());
        if (isHideMask)
        {
            helper.AssignHideMask();
        }
    }
#endregion
}
