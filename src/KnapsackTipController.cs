/*
 * Shows a floating notice for a knapsack item gained or spent. Create instantiates the panel, and
 * Init picks the text, one of three icon slots and the background height from the WeakTip. Unity
 * then calls Start, which moves the panel to the top layer and starts PlayAnimation. After one
 * frame the widgets fade in, the callback fires after callbackTime, and the panel rises 90 units
 * over raiseUpTime while a fade out timed to end with the rise runs alongside. When the rise
 * completes, End destroys the panel, and OnDestroy kills the rise if the object goes away first.
 */
using UnityEngine;
using System.Collections;

using Holoville.HOTween;

public class KnapsackTipController : UIComponent {
	private const string GUI_PATH = "GUI/Global/KnapsackTipPanel";
    private const string ADD_VALUE_FORMAT = "{0} +{1}";
    private const string DEC_VALUE_FORMAT = "{0} -{1}";
	/// <summary>
	/// These are the background y scales used by HandleLayout. The small one is for the mini icon;
	/// the large one is for ships, sailor tokens and super sailors.
	/// </summary>
	protected const int BG_SIZE_MINI_REWARD = 54;
	protected const int BG_SIZE_REWARD = 90;

    public Transform labelTrans;
    public Transform itemTrans;
	public Transform miniItemTrans;
	public GameObject sailorTokenObj;
	public Transform sailorTokenIconTrans;
    /// <summary>
    /// FadeAllWidgets tweens the color alpha of these widgets in and out.
    /// </summary>
    public UIWidget[] fadeWidgets;
    public Transform backgroundTrans;

    public Color addColor;
    public Color decColor;
    public float raiseUpTime = 1;
    public float fadeTime = 0.3f;
    public float callbackTime = 0.2f;

    private SystemDelegate.GoDelegate callback_;
    private Sequence action_;
	protected bool isLarge_;

    public static KnapsackTipController Create(WeakTip weakTip, SystemDelegate.GoDelegate callback) {
        GameObject tipControllerGO = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        KnapsackTipController controller = tipControllerGO.GetComponent<KnapsackTipController>();
        controller.Init(weakTip, callback);
        return controller;
    }

    public virtual void Init(WeakTip weakTip, SystemDelegate.GoDelegate callback) {
        callback_ = callback;
        bool isAdded = false;
        // Only AddKnapsackItem counts as a gain. Every other type gets decColor and, for ordinary
        // items, the "-" format.
        if (weakTip.GetWeakType() == WeakTip.WeakType.AddKnapsackItem) {
            NGUIUtility.SetLabelColor(addColor, labelTrans);
            isAdded = true;
        } else {
            NGUIUtility.SetLabelColor(decColor, labelTrans);
        }
		// All three icon slots start hidden, so that exactly one branch below shows its own slot.
		NGUITools.SetActive(itemTrans.gameObject, false);
		NGUITools.SetActive(sailorTokenObj, false);
		NGUITools.SetActive(miniItemTrans.gameObject, false);
        var item = weakTip.GetKnapsackItem();
		var helper = KnapsackItemHelper.Create(item);
		var itemName = helper.GetName();
        var icon = helper.GetIcon();
        SailorInfo info = null;
        // Sailor info is looked up only when the item carries data. The sailor token and super
        // sailor branches read it.
        if (item.GetData() != null && item.GetData() != string.Empty) {
			info = helper.GetSailor();
        }
        var rewardIcon = helper.GetRewardIcon();

        // Suit ships are handled before the item-type switch. They use the reward icon and the
        // ship exchange text, which includes the item name.
        if (item.IsSuitShip()) {
			NGUITools.SetActive(itemTrans.gameObject, true);
			isLarge_ = true;
            NGUIUtility.SetSprite(rewardIcon, itemTrans, true);
            var tipStr = LanguageManager.GetInstance().GetText("dialog_ship_exchange_tip");
            NGUIUtility.SetLabelText(string.Format(tipStr, itemName), labelTrans);
        } else {
            switch (item.GetItemType()) {
                case KnapsackType.SailorToken:
				case KnapsackType.Sailor5Token:
				case KnapsackType.Sailor4Token:
					NGUITools.SetActive(sailorTokenObj, true);
					isLarge_ = true;
					if (isAdded) {
						NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_vip_get_item_sailor_token_notify"), info.GetLocalName(), item.GetNum()), labelTrans);
					}
					else{
						NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_weaktip_consume_sailor_token_notify"), item.GetNum(), info.GetLocalName()), labelTrans);
					}
                    NGUIUtility.SetSprite(rewardIcon, sailorTokenIconTrans);
                    break;

                case KnapsackType.SuperSailor:
					NGUITools.SetActive(itemTrans.gameObject, true);
					isLarge_ = true;
                    var superSailorInfo = info;
                    NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_get_advanced_sailor_notify"), superSailorInfo.GetStar(), superSailorInfo.GetLocalName()), labelTrans);
                    NGUIUtility.SetSprite(rewardIcon, itemTrans);
                    break;

                default:
					// Ordinary items use the small icon and "name +count" or "name -count", so a
					// count of 3 gives "name +3".
					NGUITools.SetActive(miniItemTrans.gameObject, true);
					isLarge_ = false;
                    NGUIUtility.SetSprite(icon, miniItemTrans, true);
                    if (isAdded) {
                        NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, itemName, item.GetNum()), labelTrans);
                    }
                    else {
                        NGUIUtility.SetLabelText(string.Format(DEC_VALUE_FORMAT, itemName, item.GetNum()), labelTrans);
                    }
                    break;
            }
        }

		// HandleLayout is virtual, so a subclass can size the background differently once isLarge_
		// has been set above.
		HandleLayout();
        for (int i = 0; i < fadeWidgets.Length; i++) {
            var widgetColor = fadeWidgets[i].color;
            widgetColor.a = 0;
        }
    }

    public override void Start() {
        transform.localEulerAngles = NGUIUtility.GetRefineVec(transform.localEulerAngles, Vector3Flag.x, 0);
        UIManager.GetInstance().CreateTopLayer(this.transform);
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation() {
        // Yielding a plain value makes Unity resume the coroutine on the next frame.
        yield return 2;
        transform.localEulerAngles = NGUIUtility.GetRefineVec(transform.localEulerAngles, Vector3Flag.x, 0);
        StartCoroutine(RunCallback());

        // The fade in, the callback timer, the timed fade out and the rise all start in this same
        // frame.
        FadeAllWidgets(1);
        StartCoroutine(FadeOutCallback());
        var originPos = transform.localPosition;
        // End runs when the sequence completes, so the panel removes itself once the rise
        // finishes.
        var playAction = new Sequence(new SequenceParms().OnComplete(End));
        playAction.Append(HOTween.To(transform, raiseUpTime, new TweenParms().Prop("localPosition", new Vector3(originPos.x, originPos.y + 90f, originPos.z))));
        playAction.Play();
        action_ = playAction;
    }

    public IEnumerator FadeOutCallback() {
        // With the defaults raiseUpTime 1 and fadeTime 0.3, the fade out starts at 0.7 s and
        // finishes with the rise at 1 s.
        yield return new WaitForSeconds(raiseUpTime - fadeTime);
        FadeAllWidgets(0);
    }

	protected virtual void HandleLayout() {
		if (!isLarge_) {
			backgroundTrans.transform.localScale = NGUIUtility.GetRefineVec(backgroundTrans.transform.localScale, Vector3Flag.y, BG_SIZE_MINI_REWARD);
		} else {
			backgroundTrans.transform.localScale = NGUIUtility.GetRefineVec(backgroundTrans.transform.localScale, Vector3Flag.y, BG_SIZE_REWARD);
		}
	}

    /// <summary>
    /// val is the target alpha, 0 or 1. Each widget reaches it linearly over fadeTime, starting
    /// from its current color.
    /// </summary>
    private void FadeAllWidgets(int val) {
        for (int i = 0; i < fadeWidgets.Length; i++) {
            var widgetColor = fadeWidgets[i].color;
            widgetColor.a = val;
            HOTween.To(fadeWidgets[i], fadeTime, new TweenParms().Prop("color", widgetColor).Ease(EaseType.Linear)).Play();
        }
    }

    public IEnumerator RunCallback() {
        yield return new WaitForSeconds(callbackTime);
        if (callback_ != null) {
            // The callback is passed null rather than this panel's object.
            callback_(null);
        }
    }

    public override void End() {
        this.transform.parent = null;
        Destroy(this.gameObject);
        // Clearing action_ here means OnDestroy will not kill a sequence that has just completed
        // and called End.
        action_ = null;
    }

    public void OnDestroy(){
        if(action_ != null){
            action_.Kill();
            action_ = null;
        }
    }
}
