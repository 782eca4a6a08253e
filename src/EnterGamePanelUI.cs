/*
 * Drives the login screen: after the first frame it sends a version request, applies the returned
 * social and language settings, localizes the labels and slides the frame pieces into place.
 * Pressing enter fades the button foreground in and checks the chosen server; when it is usable,
 * the foreground pulses and the login state moves to SyncConfig, while any failed check or a later
 * EnterState resets the button. A hidden multi-tap handler clears saved configs, and other
 * handlers open settings, switch server or account, or pick Turkish or Russian.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class EnterGamePanelUI : UIComponent {
    private const float ANIMATION_TIME = 1.25f ;
    private const string TURKISH = "Turkish";
    private const string RUSSIAN = "Russian";

    public Transform nameLabelTrans;
    public Transform serverLabelTrans;
    public Transform accountButtonLabel;
    public Transform serverButtonLabel;
    public UISprite enterGameForeground;

    public Transform topTrans;
    public Transform topDestTrans;
    public Transform topLeftTrans;
    public Transform topLeftDestTrans;
    public Transform topRightTrans;
    public Transform topRightDestTrans;

    public Transform bottomTrans;
    public Transform bottomDestTrans;
    public Transform bottomLeftTrans;
    public Transform bottomLeftDestTrans;
    public Transform bottomRightTrans;
    public Transform bottomRightDestTrans;
    public Transform bottomRussiaTrans;
    public Transform bottomTukishTrans;
    public LanguageBasicTextPair russianLab;
    public LanguageBasicTextPair turkishLab;

    public LanguageBasicTextPair startGameLabel;


    private bool isEnter_ = false;

    public int clickNum_ = 0;
    public int maxClickNum = 10;

    public float maxCountDown = 3f;
    public float countdown_ = -1f;


    public override void Start() {
        // isRootUI_ is set before base.Start so the base setup sees this panel as a root UI.
        isRootUI_ = true;
        base.Start();
        SetIsMaskInput(false);
    }

    public override void NextFrame() {
       GetVersion();
    }
    private void GetVersion(){
	// Sent to the host and port from GetSlbProp, without the GID added, and flagged as a config
	// request; the reply goes to GetVersionSuccess.
	SocketNetCommand command = new SocketNetCommand((short)304, new SystemDelegate.NetDelegate(GetVersionSuccess));
	command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
	command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
	command.UnAddGID();
	command.AddField("versionCode", GamePlatform.GetInstance().GetVersionCode());
        command.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
        command.SetIsConfigRequest(true);
	SocketManager.GetInstance().Send(command);
    }

    private void GetVersionSuccess(MiniJson.JsonValue jsonData){
	// Any positive openSocial value counts as enabled.
	bool isOpenSocial = jsonData.Get("openSocial").GetInt() > 0;
	SessionManager.GetInstance().SetOpenSocial(isOpenSocial);
	// Only on a known, non-gamebase channel outside develop mode does the language become fixed,
	// and only when social is off; the setting is saved and the language data is cleared, fetched
	// and configured again in that order, before the labels below read their texts.
	if(GamePlatform.GetInstance().GetChannelType() != ChannelType.UNKNOWN
	    && GamePlatform.GetInstance().GetChannelType() != ChannelType.gamebase && !SystemConstant.DEVELOP_MODE){
	    GamePlatform.GetInstance().SetIsFixedLanguage(!isOpenSocial);
	    SessionManager.GetInstance().SetIsFixedLanguage(!isOpenSocial);
	    SessionManager.GetInstance().Save();
	    LanguageManager.GetInstance().Clear();
	    LanguageManager.GetInstance().FetchLanguage();
	    LanguageManager.GetInstance().InitConfig();
	}

	NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_user_name"), nameLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_server_name"), serverLabelTrans);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_account_switch"), accountButtonLabel);
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_server_switch"), serverButtonLabel);

        russianLab.Refresh();
        turkishLab.Refresh();
        startGameLabel.Refresh();
        ResetEnterGameButton();

        // The Turkish and Russian buttons are shown only when IsGarvofenPlatform is true in
        // develop mode, and hidden in every other case.
        if(GamePlatform.GetInstance().IsGarvofenPlatform() && SystemConstant.DEVELOP_MODE) {
            bottomTukishTrans.gameObject.SetActive(true);
            bottomRussiaTrans.gameObject.SetActive(true);
        }else {
            bottomTukishTrans.gameObject.SetActive(false);
            bottomRussiaTrans.gameObject.SetActive(false);
        }

        PlayAnimation();
    }

    private void PlayAnimation() {
        // Six pieces move in parallel to their destination transforms' world positions over
        // ANIMATION_TIME (1.25 s).
        HOTween.To(topTrans, ANIMATION_TIME, new TweenParms().Prop("position", topDestTrans.position)).Play();
        HOTween.To(topLeftTrans, ANIMATION_TIME, new TweenParms().Prop("position", topLeftDestTrans.position)).Play();
        HOTween.To(topRightTrans, ANIMATION_TIME, new TweenParms().Prop("position", topRightDestTrans.position)).Play();
        HOTween.To(bottomTrans, ANIMATION_TIME, new TweenParms().Prop("position", bottomDestTrans.position)).Play();
        HOTween.To(bottomLeftTrans, ANIMATION_TIME, new TweenParms().Prop("position", bottomLeftDestTrans.position)).Play();
        HOTween.To(bottomRightTrans, ANIMATION_TIME, new TweenParms().Prop("position", bottomRightDestTrans.position)).Play();
    }

    public void OnSeting() {
        SettingController.Create();
    }

    public void EnterState() {
        ResetEnterGameButton();
    }

    /// <summary>
    /// Ignored unless the login manager is idle and no entry is in progress; isEnter_ stays true
    /// until ResetEnterGameButton, so later taps start nothing until then.
    /// </summary>
    public void OnEnterGame(GameObject target) {
        if(!LoginManager.GetInstance().IsIdleState())
            return;
        if(isEnter_)
            return;

        isEnter_ = true;
        Sequence seq = new Sequence();
        seq.Append(HOTween.To(enterGameForeground, 1f, new TweenParms().Prop("color", Color.white).OnComplete(new Holoville.HOTween.Core.TweenDelegate.TweenCallback(EnterGameCallback))));
        seq.Play();
    }

    public void EnterGameCallback() {
        // Server checks are skipped when the platform uses local data; otherwise a missing,
        // deleted or maintained server, checked in that order, shows a tip and resets the button.
        if(!GamePlatform.GetInstance().IsUseLocal() ) {
            if(!SessionManager.GetInstance().HasCurrentServer()){
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_server_select"));
                ResetEnterGameButton();
                return;
            }
            if(SessionManager.GetInstance().GetCurrentServer().IsDeleted()){
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_server_deleted"));
                ResetEnterGameButton();
                return;
            }
            if(SessionManager.GetInstance().GetCurrentServer().IsMaintain()){
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_server_maintain"));
                ResetEnterGameButton();
                return;
            }
        }


        // Loops forever between white and half alpha while config sync runs; only the Kill in
        // ResetEnterGameButton stops it.
        HOTween.To(enterGameForeground, 1f, new TweenParms().Prop("color",  new Color(1f, 1f, 1f, 0.5f)).Loops(-1, LoopType.Yoyo)).Play();


        LoginManager.GetInstance().UpdateState(LoginState.SyncConfig);
    }

    private void ResetEnterGameButton() {
        // Killing the tweens on the foreground stops both the fade and the endless pulse before
        // alpha is zeroed.
        HOTween.Kill(enterGameForeground);
        enterGameForeground.alpha = 0f;
        isEnter_ = false;
    }

    /// <summary>
    /// Counts the tap window down; when it runs out, the count is cleared and countdown_ returns to
    /// -1, the idle marker.
    /// </summary>
    public void Update() {
        if(countdown_ > 0f){
            countdown_ -= Time.deltaTime;
            if(countdown_ <= 0f){
                countdown_ = -1f;
                clickNum_ =0;
            }
        }
    }

    /// <summary>
    /// The first tap only opens a window of maxCountDown seconds; taps inside it add one each, and
    /// the window is not extended. With the defaults clickNum_ must exceed 10, so 11 more taps, 12
    /// in all within 3 s of the first, clear the configs and reset both counters.
    /// </summary>
    public void OnRemoveConfig( GameObject target){
        if(countdown_ > 0f){
           clickNum_++;
        }else{
            clickNum_ = 0;
            countdown_ = maxCountDown;
            return;
        }

        if(clickNum_ > maxClickNum){
            HTUtility.RemoveConfigs();
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_remove_config_success"));
            clickNum_ = 0;
            countdown_ = - 1f;
            return;
        }

    }


    public void OnServerSwitch(GameObject target) {
        SelectServerController.Create();
    }

    public void OnAccountSwitch(GameObject target) {
        LoginManager.GetInstance().UpdateState(LoginState.SwitchAccount);
    }

    public void OnUnload() {

        Resources.UnloadUnusedAssets();
        Debug.Log("unload now");
        System.GC.Collect();
    }

    public void OnEnterTurkishOrRussia(GameObject target) {
        Debug.Log(target.name);
        // Only a sender named exactly "Turkish" picks Turkish; any other name picks Russian.
        if(target.name == TURKISH)
            GamePlatform.GetInstance().SetLanguage(SystemLanguage.Turkish);
        else
            GamePlatform.GetInstance().SetLanguage(SystemLanguage.Russian);
    }
}
