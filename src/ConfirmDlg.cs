/*
 * Builds modal dialogs from two prefabs: the info one with only a close button and the confirm one
 * with confirm and close buttons, each showing plain or HTML text. The static Create methods
 * instantiate the prefab, wire the callbacks, fill the text and record the mask choice before
 * Start runs. Both buttons route to OnCloseDlg, which calls the callback for whichever button was
 * pressed and then ends the dialog.
 */
using UnityEngine;


public class ConfirmDlg : UIMaskComponent {
    private const string CONFIRM_PATH = "GUI/ConfirmDlg";
    private const string INFO_PATH = "GUI/InfoDlg";
    public LanguageBasicTextPair title;
    public LanguageBasicTextPair close;
    public LanguageBasicTextPair confirm;
    public GameObject confirmBtn;
    public GameObject closeBtn;
    public UILabel content;
    public GameObject htmlObject;

    private UIEventListener.VoidDelegate confirmFun_;
    private UIEventListener.VoidDelegate closeFun_;

    private bool isMask_ = true;

    public static ConfirmDlg CreateInfo(UIEventListener.VoidDelegate closeFun, string text, bool isMask = true) {
        GameObject go = Instantiate(Resources.Load(INFO_PATH)) as GameObject;
        ConfirmDlg result = go.GetComponent<ConfirmDlg>();
        result.InitInfo(closeFun);
        result.InitText(text);
        // Set right after instantiation, which is before Unity calls Start, so Start already sees
        // the caller's choice.
        result.isMask_ = isMask;
        return result;
    }

    public static ConfirmDlg CreateConfirm(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun, string text, bool isMask = true) {
        GameObject go = Instantiate(Resources.Load(CONFIRM_PATH)) as GameObject;
        ConfirmDlg result = go.GetComponent<ConfirmDlg>();
        result.InitConfirm(confirmFun, closeFun);
        result.InitText(text);
        result.isMask_ = isMask;
        return result;
    }

    public static ConfirmDlg CreateHtmlInfo(UIEventListener.VoidDelegate closeFun, string text, bool isMask = true) {
        GameObject go = Instantiate(Resources.Load(INFO_PATH)) as GameObject;
        ConfirmDlg result = go.GetComponent<ConfirmDlg>();
        result.InitInfo(closeFun);
        result.InitHtmlText(text);
        result.isMask_ = isMask;
        return result;
    }

    public static ConfirmDlg CreateHtmlConfirm(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun, string text, bool isMask = true) {
        GameObject go = Instantiate(Resources.Load(CONFIRM_PATH)) as GameObject;
        ConfirmDlg result = go.GetComponent<ConfirmDlg>();
        result.InitConfirm(confirmFun, closeFun);
        result.InitHtmlText(text);
        result.isMask_ = isMask;
        return result;
    }

    public override void Start() {
        base.Start();

        // The mask is always opened first and closed again when isMask_ is false.
        OpenMaskLayer();
        if(!isMask_)
            CloseMaskLayer();
    }

    private void InitInfo(UIEventListener.VoidDelegate closeFun) {
        closeFun_ = closeFun;
        UIEventListener.Get(closeBtn).onClick = OnCloseDlg;

        title.Refresh();
        close.Refresh();
    }

    private void InitConfirm(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun) {
        InitInfo(closeFun);
        confirmFun_ = confirmFun;
        confirm.Refresh();

        // The confirm button shares the close handler; OnCloseDlg tells them apart by the sender
        // GameObject.
        UIEventListener.Get(confirmBtn).onClick = OnCloseDlg;
    }


    private void InitText(string text) {
        content.gameObject.SetActive(true);
        htmlObject.SetActive(false);
        content.text = text;
    }


    private void InitHtmlText(string text) {
        content.gameObject.SetActive(false);
        // htmlObject is activated before the message is sent, so its components are awake to
        // receive it; any component with a SetHtml method gets the text, and with
        // DontRequireReceiver nothing fails if none has one.
        htmlObject.SetActive(true);
        htmlObject.SendMessage("SetHtml", text, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// A null callback is skipped, but End still runs, so the dialog closes on either button even
    /// without callbacks.
    /// </summary>
    private void OnCloseDlg(GameObject go) {
        if(confirmFun_ != null && go == confirmBtn)
            confirmFun_(go);
        else if(closeFun_ != null && go == closeBtn)
            closeFun_(go);
        End();
     }

}
