/*
 * One tile in the sail-logo grid. Create instantiates the prefab under a parent and binds a logo
 * part with its requirement config. CreateDefault makes a blank tile with a null config; it
 * reports id 0 and counts as usable and buyable. The lock overlay shows when RequireConfigHelper
 * refuses use and WarShipManager does not list the logo as owned.
 */
using UnityEngine;

public class WarshipLogoContent : MonoBehaviour {
	
	public UISprite logoSprite;

	public GameObject selectObj;
	public GameObject useObj;
	public GameObject lockObj;
	public float effectTargetValue;
	public float effectTime = 1.0f;

	private SailPartType logoPart_;
	private RequireConfig sailRequireConfig_;
	
	private RequireConfigHelper requireConfigHelper_ = new RequireConfigHelper();

	private Holoville.HOTween.Tweener tweener_;
	
	public static WarshipLogoContent Create(GameObject preLogoContent, GameObject parent, SailPartType logoPart, RequireConfig sailRequireConfig) {
		GameObject go = NGUITools.AddChild(parent, preLogoContent);
		go.SetActive(true);
		WarshipLogoContent wlc = go.GetComponent<WarshipLogoContent>();
		wlc.Init(logoPart, sailRequireConfig);
		return wlc;
	}


	public static WarshipLogoContent CreateDefault(GameObject preLogoContent, GameObject parent) {
		GameObject go = NGUITools.AddChild(parent, preLogoContent);
		go.SetActive(true);
		WarshipLogoContent wlc = go.GetComponent<WarshipLogoContent>();
		wlc.InitDefault();
		return wlc;
	}


	void InitDefault() {
		logoPart_ = null;
		sailRequireConfig_ = null;

		logoSprite.gameObject.SetActive(false);

		lockObj.SetActive(false);
		selectObj.SetActive(false);
		useObj.SetActive(false);
	}

	void Init(SailPartType logoPart, RequireConfig sailRequireConfig) {
		logoPart_ = logoPart;
		sailRequireConfig_ = sailRequireConfig;
		
		NGUIUtility.SetSprite(logoPart_.id_.ToString(), logoSprite.transform, false);
		
		if (!requireConfigHelper_.IsPermitUse(sailRequireConfig_) && !WarShipManager.GetInstance().IsInSailLogos(sailRequireConfig_.id_)) {
			lockObj.SetActive(true);
		} else {
			lockObj.SetActive(false);
		}
		
		selectObj.SetActive(false);
		useObj.SetActive(false);
	}

	/// <summary>
	/// A tile is usable if the requirement is met or the logo is already owned. The default tile
	/// has no config and always passes.
	/// </summary>
	public bool IsPermitUse() {
		if (sailRequireConfig_ == null) {
			return true;
		}

		return requireConfigHelper_.IsPermitUse(sailRequireConfig_) || WarShipManager.GetInstance().IsInSailLogos(sailRequireConfig_.id_);
	}

	public bool IsPermitBuy() {
		if (sailRequireConfig_ == null) {
			return true;
		}
		return requireConfigHelper_.IsPermitBuy(sailRequireConfig_);
	}

	public RequireConfig GetLogoConfig() {
		return sailRequireConfig_;
	}
	
	
	public SailPartType GetLogoPartType() {
		return logoPart_;
	}
	
	public int GetId() {
		if (sailRequireConfig_ == null) {
			return 0;
		}
		return sailRequireConfig_.id_;
	}


	
	/// <summary>
	/// The alpha yoyo tween loops forever. It is built on the first select, paused on deselect and
	/// resumed with Play on later selects.
	/// </summary>
	public void SelectItem(bool isSelect) {

		if (isSelect) {
			selectObj.SetActive(true);
			if (tweener_ == null) {
				tweener_ = Holoville.HOTween.HOTween.To(selectObj.GetComponent<UISprite>(), effectTime, 
		                                        new Holoville.HOTween.TweenParms().Prop("alpha", effectTargetValue).Loops(-1, Holoville.HOTween.LoopType.Yoyo));

			}

			tweener_.Play();

		} else {
			tweener_.Pause();
			selectObj.SetActive(false);
		}
	}

	/// <summary>
	/// This is used as the buy panel's success callback, and it recomputes the lock from the same
	/// rule as IsPermitUse.
	/// </summary>
	public void SuccessBuy(MiniJson.JsonValue json) {
		if (IsPermitUse()) {
			lockObj.SetActive(false);
		} else {
			lockObj.SetActive(true);
		}
	}
	
	

	/// <summary>
	/// Marking a tile as used also selects it, and unmarking it also deselects it.
	/// </summary>
	public void UseItem(bool isSelect) {
		SelectItem(isSelect);
		if (isSelect) {
			useObj.SetActive(true);
		} else {
			useObj.SetActive(false);
		}
	}
}
