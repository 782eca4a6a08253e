/*
 * Shows a floating tip with a plus or minus amount and a currency icon, moves it up while fading
 * it, then destroys it. Create instantiates the prefab and calls Init, which picks the text, color
 * and icon from the tip type and sets every fade widget's alpha to 0. Unity's Start then clears
 * the x rotation, moves the object to the top layer and starts PlayAnimation. PlayAnimation fades
 * the widgets in, fires the callback after 0.2 seconds, starts the fade-out at 0.7 seconds and
 * tweens the object upward for one second. When that sequence completes it calls End, and
 * OnDestroy kills the sequence if it is still held.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class CurrencyTipController : UIComponent
{
	/// <summary>
	/// Resources path of the prefab that Create instantiates. The prefab must carry a
	/// CurrencyTipController component, or the GetComponent result is null.
	/// </summary>
	private const string GUI_PATH = "GUI/Global/CurrencyTipPanel";
	/// <summary>
	/// For example, a tip value of 50 becomes "+ 50" with the add format and "- 50" with the dec
	/// format.
	/// </summary>
	private const string ADD_VALUE_FORMAT = "+ {0}";
	private const string DEC_VALUE_FORMAT = "- {0}";

    public UILabel labelSprite;
    public UISprite iconSprite;
	/// <summary>
	/// Init sets these widgets' alpha to 0. FadeAllWidgets then tweens the alpha to 1 and later
	/// back to 0.
	/// </summary>
	public UIWidget[] fadeWidgets;
	
	public Color addColor;
	public Color decColor;

	/// <summary>
	/// Invoked once with a null argument, 0.2 seconds after the animation starts.
	/// </summary>
	private SystemDelegate.GoDelegate callback_;
	/// <summary>
	/// The upward sequence. It is kept so OnDestroy can kill it if the object is destroyed before
	/// the sequence completes.
	/// </summary>
	private Sequence action_;

	public static CurrencyTipController Create(WeakTip weakTip, SystemDelegate.GoDelegate callback)
	{
		GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH)as GameObject)as GameObject;
		CurrencyTipController controller = obj.GetComponent<CurrencyTipController>();
		controller.Init(weakTip, callback);
		return controller;
	}
	
	public void Init(WeakTip weakTip, SystemDelegate.GoDelegate callback)
	{
		callback_ = callback;
		
		// A tip type not handled by the switch keeps these defaults: empty text, a white label and
		// an empty icon name.
		string val = string.Empty;
		Color color = new Color (1f, 1f, 1f);
		string icon = string.Empty;
		
		// Each Add type uses the plus format and addColor, and each Dec or Cost type uses the
		// minus format and decColor. The icon comes from the matching knapsack type, so AddEng and
		// DecEng both use PhysicalPower.
		switch (weakTip.GetWeakType())
		{
		case WeakTip.WeakType.AddCoin:
			val = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
			color = addColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin);
			break;
		case WeakTip.WeakType.AddMoney:
			val = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
			color = addColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Money);
			break;
		case WeakTip.WeakType.AddRepute:
			val = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
			color = addColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Repute);
			break;
		case WeakTip.WeakType.AddEng:
			val = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
			color = addColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.PhysicalPower);
			break;
		case WeakTip.WeakType.AddScore:
			val = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
			color = addColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.SlotScore);
			break;
		case WeakTip.WeakType.AddFame:
			val = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
			color = addColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Fame);
			break;
		case WeakTip.WeakType.DecCoin:
			val = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
			color = decColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin);
			break;
		case WeakTip.WeakType.DecMoney:
			val = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
			color = decColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Money);
			break;
		case WeakTip.WeakType.DecRepute:
			val = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
			color = decColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Repute);
			break;
		case WeakTip.WeakType.DecEng:
			val = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
			color = decColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.PhysicalPower);
			break;
		case WeakTip.WeakType.CostScore:
			val = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
			color = decColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.SlotScore);
			break;
		case WeakTip.WeakType.CostFame:
			val = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
			color = decColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.Fame);
			break;
		case WeakTip.WeakType.AddPirateCoin:
			val = string.Format(ADD_VALUE_FORMAT, weakTip.GetVal());
			color = addColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.PirateCoin);
			break;
		case WeakTip.WeakType.DecPirateCoin:
			val = string.Format(DEC_VALUE_FORMAT, weakTip.GetVal());
			color = decColor;
			icon = KnapsackManager.GetInstance().GetIcon(KnapsackType.PirateCoin);
			break;
		}
		
		labelSprite.color = color;
		NGUIUtility.SetLabelText(val, labelSprite.transform);
		NGUIUtility.SetSprite(icon, iconSprite.transform, true);

        // Widgets start invisible so that the fade-in in PlayAnimation begins from alpha 0.
        foreach (UIWidget widget in fadeWidgets)
        {
            Color c = widget.color;
            c.a = 0;
            widget.color = c;
        }
    }
	
	public override void Start()
	{
		// Zeroes the x rotation before the object is placed on the top layer.
		Vector3 eulerAngles = gameObject.transform.localEulerAngles;
		eulerAngles.x = 0f;
		transform.localEulerAngles = eulerAngles;
		UIManager.GetInstance().CreateTopLayer(transform);
		StartCoroutine(PlayAnimation());
	}

	public IEnumerator PlayAnimation()
	{
		// Resumes on a later frame, after the top-layer setup in Start, and then clears the x
		// rotation again.
		yield return 2;

        Vector3 pos = gameObject.transform.localEulerAngles;
        pos.x = 0f;
        gameObject.transform.localEulerAngles = pos;

		StartCoroutine(RunCallback());
		// Timeline from this point: the fade-in runs from 0 to 0.3 seconds, the callback fires at
		// 0.2, and the fade-out runs from 0.7 to 1.0. The upward move also ends at 1.0.
		FadeAllWidgets(1);

		StartCoroutine(FadeOutCallback());

		Vector3 originPos = transform.localPosition;
		
		// When the sequence completes, End destroys the panel, so the tip lasts about one second
		// after this point.
		Sequence playAction = new Sequence(new SequenceParms().OnComplete(End));
		
		
		// Moves the object up 90 local units from its current position, so y 10 ends at y 100.
		playAction.Append(HOTween.To(transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(originPos.x, originPos.y + 90f, originPos.z))));		
		playAction.Play();		
		action_ = playAction;
	}

	public IEnumerator FadeOutCallback()
	{		
		yield return new WaitForSeconds(0.7f);
		FadeAllWidgets(0);
	}

	/// <summary>
	/// val is the target alpha, 0 or 1. Each widget gets its own 0.3-second linear color tween that
	/// keeps its RGB values.
	/// </summary>
	private void FadeAllWidgets(int val)
	{
		for (int i = 0; i < fadeWidgets.Length; i ++)
		{
			Color color = fadeWidgets[i].color;
			color.a = val;
			HOTween.To(fadeWidgets[i], 0.3f, new TweenParms().Prop("color", color).Ease(EaseType.Linear)).Play();
		}
	}
	
	public IEnumerator RunCallback()
	{		
		yield return new WaitForSeconds(0.2f);
		if (callback_ != null)
		{
			callback_(null);
		}
	}
	
	public override void End()
	{
		// Detaches the object before Destroy, which takes effect at the end of the frame. action_
		// is cleared so OnDestroy does not kill a sequence that has already finished.
		transform.parent = null;
		Destroy(gameObject);
		action_ = null;
	}
	
	public void OnDestroy()
	{
		if (action_ != null)
		{
			action_.Kill();
			action_ = null;
		}
	}
}
