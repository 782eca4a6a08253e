/*
 * A confirmation dialog that makes the user retype a random four-digit code before the confirm
 * callback runs. Create loads the panel prefab and mounts a caller-supplied widget at mountTrans;
 * CreateWithText supplies a label prefab holding the text. Create then stores the callbacks and
 * calls Init, which localizes the labels and generates the code. A wrong entry shows a hint and
 * issues a new code without closing. A match or a cancel invokes the matching callback, when set,
 * with the dialog's GameObject and then calls End.
 */
using UnityEngine;
using MiniJson;

public class UIAuthConfirmController : UIMaskComponent
{
    private const string PANELPATH = "GUI/UIAuthConfirmPanel";
    private const string NULLTEXTLABEL = "GUI/UINullLabel";

    public UILabel titleLabel;
    public UILabel enterLabel;
    public UILabel cancelLabel;
    public Transform mountTrans;
    public UIInput authUIInput;
    public UILabel authCodeLabel;
    public GameObject enterButtonObj;
    public GameObject closeButtonObj;

    protected SystemDelegate.GoDelegate confirmFun_;
    protected SystemDelegate.GoDelegate cancelFun_;

    string codeText;

    public UIAuthConfirmController()
    {
    }

    public static UIAuthConfirmController CreateWithText(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, string text)
    {
        GameObject uiLabel = (GameObject)GameObject.Instantiate(Resources.Load(NULLTEXTLABEL));
        UILabel label = uiLabel.transform.GetComponent<UILabel>();
        label.text = text;
        return Create(confirmFun, cancelFun, uiLabel);
    }

    public static UIAuthConfirmController Create(SystemDelegate.GoDelegate confirmFun, SystemDelegate.GoDelegate cancelFun, GameObject mountWidget)
    {
        GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load(PANELPATH));
        panel.transform.localScale = new Vector3(1, 1, 1);
        panel.transform.localPosition = new Vector3(0, 0, 0);
        UIAuthConfirmController uiAuthConfirmController = panel.GetComponent<UIAuthConfirmController>();

        uiAuthConfirmController.confirmFun_ = confirmFun;
        uiAuthConfirmController.cancelFun_ = cancelFun;
        Vector3 keepMountScale = mountWidget.transform.localScale;

        // Assigning parent keeps the world transform, which changes the local scale under the
        // panel, so the saved scale is restored below; the widget takes mountTrans's local x and y
        // with z forced to -10.
        mountWidget.transform.parent = panel.transform;
        mountWidget.transform.localPosition = uiAuthConfirmController.mountTrans.localPosition;
        Vector3 mountPosition = mountWidget.transform.localPosition;
        mountPosition.z = -10;
        mountWidget.transform.localPosition = mountPosition;
        mountWidget.transform.localScale = keepMountScale;

        uiAuthConfirmController.Init();
        uiAuthConfirmController.SetIsHideMaskLayer(false);
        return uiAuthConfirmController;
    }

    public void Init()
    {
        titleLabel.text = LanguageManager.GetInstance().GetText("dialog_confirm_title");
        enterLabel.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
        cancelLabel.text = LanguageManager.GetInstance().GetText("dialog_button_close");

        authUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_input_auth_code");
        // The input accepts up to 6 characters while the generated code has 4 digits.
        authUIInput.maxChars = 6;

        codeText = CreateCode(4);
        authCodeLabel.text = codeText;

    }

    public string CreateCode(int length)
    {
        // The integer Random.Range excludes its upper bound, so each digit is 0 to 9; digits are
        // appended as text, so leading zeros are kept, e.g. "0731" for length 4.
        string strRand = string.Empty; int[] numbers = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }; for (int i = 0; i < length; i++) { int randVal = UnityEngine.Random.Range(0, numbers.Length); strRand += numbers[randVal]; } return strRand;
    }

    public void OnTouchInput()
    {
        // Only alpha is set to 1; the label's RGB colour is kept.
        Color color = authUIInput.label.color;
        color.a = 1;
        authUIInput.label.color = color;
    }

    // ui callback
    public void OnConfirm()
    {
        // The input label text goes through HTUtility.EscapeSpecialString before an exact string
        // comparison with the code.
        if (!codeText.Equals(HTUtility.EscapeSpecialString(authUIInput.label.text)))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_auth_code_hint"));
            // A failed attempt replaces the old code, so the next try must match the new one.
            codeText =CreateCode(4);
            authCodeLabel.text = codeText;
            return;
        }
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
