/*
 * A confirm dialog, loaded from GUI/UIJSONConfirmPanel, that holds a JSON value and hands it to
 * the confirm callback, while cancel receives the dialog's GameObject. Init localizes the title
 * and button texts and sets the content. When there is no cancel callback, Init hides the close
 * button and centres the enter button. Both buttons call End after their callback.
 */
using UnityEngine;
using MiniJson;

public class UIJSONConfirmController : UIMaskComponent
{
    private const string GUI_PATH = "GUI/UIJSONConfirmPanel";

    public Transform titleTrans;
    public Transform enterTrans;
    public Transform cancelTrans;
    public Transform contentTrans;

    public GameObject enterButtonObj;
    public GameObject closeButtonObj;

    /// <summary>
    /// A NetDelegate, unlike the GoDelegate used for cancel, receives the stored jsonData_ in
    /// OnConfirm.
    /// </summary>
    protected SystemDelegate.NetDelegate confirmFun_;
    protected SystemDelegate.GoDelegate cancelFun_;

    protected MiniJson.JsonValue jsonData_;

    public UIJSONConfirmController()
    {
    }

    public static UIJSONConfirmController Create(MiniJson.JsonValue jsonData, SystemDelegate.NetDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content)
    {
        GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        UIJSONConfirmController uiConfirmController = panel.GetComponent<UIJSONConfirmController>();
        uiConfirmController.Init(jsonData, confirmFun, cancelFun, content);
        return uiConfirmController;
    }

    public void Init(MiniJson.JsonValue jsonData, SystemDelegate.NetDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string content)
    {
        confirmFun_ = confirmFun;
        cancelFun_ = cancelFun;
        jsonData_ = jsonData;

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_confirm_title"), titleTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_enter"), enterTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_close"), cancelTrans);

        // With no cancel handler there is no close button, so only the enter button remains.
        if (cancelFun_ == null)
        {
            NGUITools.SetActive(closeButtonObj, false);
            // reset enter position
            Vector3 enter = enterButtonObj.transform.localPosition;
            // Only x is zeroed; y and z stay, e.g. (-120, -80, 0) becomes (0, -80, 0).
            enter.x = 0;
            enterButtonObj.transform.localPosition = enter;
        }
        NGUIUtility.SetLabelText(content, contentTrans);
    }

    // ui callback
    public void OnConfirm()
    {
        if (confirmFun_ != null)
        {
            confirmFun_(jsonData_);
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
