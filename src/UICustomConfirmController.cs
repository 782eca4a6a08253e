/*
 * A generic confirm/cancel dialog built from a prefab the caller passes in rather than a fixed
 * resource path. Init stores both callbacks, sets the message and passes the inspector flag
 * isMaskPostClose to SetIsHideMaskLayer. Either button invokes its callback, when set, with the
 * dialog's GameObject and then ends the dialog.
 */
using UnityEngine;
using MiniJson;

public class UICustomConfirmController : UIMaskComponent
{

    public UILabel contentLabel;
    public bool isMaskPostClose;

    protected SystemDelegate.GoDelegate confirmFun_;
    protected SystemDelegate.GoDelegate cancelFun_;

    public UICustomConfirmController()
    {
    }

    public static UICustomConfirmController Create(GameObject prePanel, SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text)
    {
        // The prefab is expected to carry a UICustomConfirmController.
        GameObject panel = (GameObject)GameObject.Instantiate(prePanel);
        UICustomConfirmController uiCustomConfirmController = panel.GetComponent<UICustomConfirmController>();
        uiCustomConfirmController.Init(confirmFun, cancelFun, text);
        return uiCustomConfirmController;
    }

    public void Init(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text)
    {
        confirmFun_ = confirmFun;
        cancelFun_ = cancelFun;
        contentLabel.text = text;
        SetIsHideMaskLayer(isMaskPostClose);
    }

    // ui callback
    public void OnConfirm()
    {
        if (confirmFun_ != null)
        {
            confirmFun_(gameObject);
        }
        End();
    }

    // ui callback
    public void OnCancel()
    {
        if (cancelFun_ != null)
        {
            cancelFun_(gameObject);
        }
        End();
    }
}
