/*
 * Drives a rename dialog for either the player's name or the society's name. The two factories
 * differ in the request protocol, the callback run on success and the current name used for
 * comparison. A name reset card is spent when the knapsack holds one; otherwise money is charged
 * after a confirmation dialog. OnConfirm validates the input, ResetNameRequest sends it, and the
 * success and failure handlers either apply the name or show a tip.
 */
using MiniJson;
using UnityEngine;
using static SystemDelegate;

public class ResetNameController : UIMaskComponent
{
    public UILabel titleLabel;
    public UILabel enterLabel;
    public UILabel cancelLabel;
    public UIInput nameUIInput;
    public Transform moneySprite;
    public UILabel tipLabel;
    public UILabel monkeyNumLabel;
    public UILabel cardNumLabel;
    public WidgetsSequence moneySequence;
    public WidgetsSequence cardSequence;

    /// <summary>
    /// Per-dialog settings. The defaults describe the player rename, and CreateForSociety overrides
    /// the protocol, money, callback and name.
    /// </summary>
    public class ResetNameData
    {
        public StringDelegate OnResetName;
        public string name;
        public short protocol = 20012;
        public KnapsackType card = KnapsackType.NameResetCard;
        public int money = GlobalConfigManager.RefreshPlayerNameMoneyNum;
    }
    ResetNameData data_ = new ResetNameData();

    /// <summary>
    /// Instantiates the panel prefab and fills data_ before Init, since Init reads data_.card to
    /// pick the card or money layout.
    /// </summary>
    public static ResetNameController Create()
    {
        GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        ResetNameController controller = go.GetComponent<ResetNameController>();
        controller.data_.OnResetName = controller.OnResetNameCallback;
        controller.data_.name = PlayerInfo.GetInstance().GetUserName();
        controller.Init();
        return controller;
    }

    /// <summary>
    /// Keeps the default card type, so a society rename also uses a name reset card when one is
    /// held.
    /// </summary>
    public static ResetNameController CreateForSociety()
    {
        GameObject go = Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        ResetNameController controller = go.GetComponent<ResetNameController>();
        controller.data_.protocol = 23327;
        controller.data_.money = -1;
        controller.data_.OnResetName = controller.OnResetSocietyNameCallback;
        controller.data_.name = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName();
        controller.Init();
        return controller;
    }

    /// <summary>
    /// The card layout is chosen when the knapsack holds data_.card; otherwise the money icon and
    /// the configured price are shown. Input is capped at 12 characters, alongside the
    /// standard-length check in CheckTextLength.
    /// </summary>
    void Init()
    {
        titleLabel.text = LanguageManager.GetInstance().GetText("dilog_reset_name_title");
        enterLabel.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
        cancelLabel.text = LanguageManager.GetInstance().GetText("dialog_button_close");
        if (KnapsackManager.GetInstance().HasItem(data_.card))
        {
            NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(data_.card), moneySprite);
            tipLabel.text = LanguageManager.GetInstance().GetText("diloag_label_reset_name_text");
            cardNumLabel.text = LanguageManager.GetInstance().GetText("dialog_label_reset_name_spend");
            cardSequence.Refresh();
        }
        else
        {
            NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(KnapsackType.Money), moneySprite);
            tipLabel.text = LanguageManager.GetInstance().GetText("diloag_label_reset_name_text");
            monkeyNumLabel.text = GlobalConfigManager.RefreshPlayerNameMoneyNum.ToString();
            moneySequence.Refresh();
        }
        nameUIInput.label.text = LanguageManager.GetInstance().GetText("dialog_label_input_reset_name");
        nameUIInput.maxChars = 12;
    }

    static string GUI_PATH = "GUI/User/ResetNamePanel";
    static string MONEY_NOTIFY_KEY = "ResetName";

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Accepts a standard length from 2 to 12 inclusive, measured on the unescaped label text.
    /// </summary>
    bool CheckTextLength()
    {
        string text = nameUIInput.label.text;
        int length = HTUtility.CalStandardLength(text);
        if (length > 12)
        {
            return false;
        }
        if (length < 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks run in order: the escaped input must differ from the current name, must not be empty,
    /// and must pass the length check. Only the first failing check shows a tip. With a card the
    /// request goes out at once; without one, money is checked and a confirmation dialog then calls
    /// ResetNameRequest.
    /// </summary>
    public void OnConfirm()
    {
        if (data_.name.Equals(GetEscapeName(nameUIInput.label.text)))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_diff_name_notify"));
        }
        else if (string.IsNullOrEmpty(GetEscapeName(nameUIInput.label.text)))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_input_reset_name_notify"));
        }
        else if (!CheckTextLength())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_name_length_check"));
        }
        else
        {
            if (!KnapsackManager.GetInstance().HasItem(data_.card))
            {
                if (!PlayerInfo.GetInstance().IsMoneyEnough(GlobalConfigManager.RefreshPlayerNameMoneyNum))
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
                }
                else
                {
                    int moneyNum = GlobalConfigManager.RefreshPlayerNameMoneyNum;
                    UIMoneyConfirmController controller = UIMoneyConfirmController.Create(
                                                              MONEY_NOTIFY_KEY,
                                                              ResetNameRequest,
                                                              null,
                                                              string.Format(LanguageManager.GetInstance().GetText("dialog_name_reset_notify"), moneyNum), moneyNum);
                    if (controller != null)
                    {
                        controller.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z - 20);
                    }
                }
            }
            else
            {
                ResetNameRequest(gameObject);
            }
        }
    }

    /// <summary>
    /// The card field is sent only when the card is still held at send time; the name is escaped
    /// with HTUtility, the same escaping OnConfirm used for its comparison.
    /// </summary>
    public void ResetNameRequest(GameObject go)
    {
        SocketNetCommand command = new SocketNetCommand(this, data_.protocol, ResetNameSuccess, ResetNameFail);
        command.AddField("gpId", PlayerInfo.GetInstance().GetUserId());
        command.AddField("name", GetEscapeName(nameUIInput.label.text));
        if (KnapsackManager.GetInstance().HasItem(data_.card))
        {
            command.AddField("card", 1);
        }
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// The name passed to the callback is escaped with EscapeJavascriptString, not with the
    /// HTUtility escaping sent to the server. The panel closes with its mask when more than two UIs
    /// are open and closes plainly otherwise, as in OnCancel.
    /// </summary>
    void ResetNameSuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        data_.OnResetName(MiniJson.JsonUtility.EscapeJavascriptString(nameUIInput.label.text));
        WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_reset_name_save_notify"));
        if (UIManager.GetInstance().GetUICount() > 2)
            EndWithMask();
        else
            End();
    }

    void OnResetNameCallback(string name)
    {
        PlayerInfo.GetInstance().SetUserName(name);
    }

    void OnResetSocietyNameCallback(string name)
    {
        SocietyManager.GetInstance().FlushNameReset(name);
    }

    /// <summary>
    /// Maps known status codes to tips; any other code shows nothing and leaves the dialog open.
    /// </summary>
    void ResetNameFail(MiniJson.JsonValue jsonData)
    {
        int statusCode = NetUtility.GetStatusCode(jsonData);
        if (statusCode == 1020)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_userExisted"));
        }
        else if (statusCode == 1021)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_player_name_exist_risk_notify"));
        }
        else if (statusCode == 1022)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_name_length_check"));
        }
        else if (statusCode == 3001)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_name_sensitive"));
        }
        else if (statusCode == 3007)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_has_used"));
        }
        else if (statusCode == 3008)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_create_name_too_long"));
        }
    }

    /// <summary>
    /// Restores full opacity to the input label when it is touched.
    /// </summary>
    public void OnTouchInput()
    {
        nameUIInput.label.alpha = 1f;
    }

    public void OnCancel()
    {
        if (UIManager.GetInstance().GetUICount() > 2)
            EndWithMask();
        else
            End();
    }

    private string GetEscapeName(string name)
    {
        return HTUtility.EscapeSpecialString(name);
    }
}
