/*
 * Shows ship cloths as a three-slot carousel (previous, current, next) drawn from the manager's
 * cloth list, and lets the player buy, equip or take off the center cloth. Awake picks the
 * starting cloth and hooks the tab events. NextFrame builds the three ship models, and RefreshShip
 * rebinds the single action button to OnBuy, OnUse or OnTakeOff from the cloth's state. Each
 * server-success callback updates WarShipManager and then calls RefreshShip. isAnim_ is set while
 * a slide plays and blocks moving again, switching tab and closing until the finish callback
 * clears it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(TabItemController))]
public class WarshipClothPanel : MonoBehaviour {
	public GameObject preBuyPanel;
	public LanguageWarshipTextPair descIntroLabel;
	public UILabel descText;
	public UILabel nameTxt;
	public GameObject selectedFlag;
	public GameObject buyHtml;
	public LanguageWarshipTextPair equipLabel;
	public LanguageWarshipTextPair takeOffLabel;

	public GameObject buyOrUseBtn;

	private ShipClothInfo curCloth_;

	private TabItemController root_;
	/// <summary>
	/// Order matters: neighbours are found by position in this list and wrap around at both ends.
	/// </summary>
	private List<ShipClothInfo> candidates_ = new List<ShipClothInfo>();

	private ShipTabsPanel shipTabsPanel_;
	private UIShipArea shipArea_;
	private bool isAnim_;
	private int badgeId_;

	void Awake() {
		root_ = gameObject.GetComponent<TabItemController>();
		// The list must hold at least one cloth, because the fallback below reads index 0.
		candidates_ = WarShipManager.GetInstance().GetShipClothList();
		if (WarShipManager.GetInstance().IsEquipCloth()) {
			curCloth_ = WarShipManager.GetInstance().GetClothInfo();
		} else {
			curCloth_ = candidates_[0];
		}

		descIntroLabel.Refresh();

		// The instance id is passed with each listener registration.
		root_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
		root_.AddEventListener("InActiveTab", InActive, GetInstanceID().ToString());
		root_.AddEventListener("preChangeTab", PreSwitchTab, GetInstanceID().ToString());
		root_.SetCloseFun(OnClose);
	}


	/// <summary>
	/// Slot 0 holds the previous cloth, slot 1 the current and slot 2 the next. Example: with
	/// cloths A,B,C,D and current A, the slots get D,A,B. With a single cloth, all three slots show
	/// that cloth.
	/// </summary>
	void NextFrame(GameObject go) {
		shipTabsPanel_ = (ShipTabsPanel)root_.GetComponent();
		shipArea_ = shipTabsPanel_.shipArea;
		shipArea_.gameObject.SetActive(true);
		shipArea_.Init();
		shipTabsPanel_.ActiveMasks(true);

		badgeId_ = SocietyManager.GetInstance().GetSocietyInfo().GetSocietyLogoID();

		//Build my current Ship
		ShipBehaviour[] shipBehArray = new ShipBehaviour[3];
		bool[] isLocksArray = new bool[3];
		shipBehArray[1] = ShipFactory.GetInstance().BuildShipCloth(curCloth_.GetId(), badgeId_);
		isLocksArray[1] = curCloth_.IsBought();
		ShipClothInfo preShip = GetPreShipInfo(curCloth_);
		isLocksArray[0] = preShip.IsBought();
		shipBehArray[0] = ShipFactory.GetInstance().BuildShipCloth(preShip.GetId(), badgeId_);
		
		ShipClothInfo nextShip = GetNextShipInfo(curCloth_);
		shipBehArray[2] = ShipFactory.GetInstance().BuildShipCloth(nextShip.GetId(), badgeId_);
		isLocksArray[2] = nextShip.IsBought();
		
		shipArea_.SetShips(shipBehArray[0].gameObject, shipBehArray[1].gameObject, shipBehArray[2].gameObject);
		// The bought flags are negated, so a bought cloth is drawn unlocked.
		shipArea_.SetShipLocks(!isLocksArray[0], !isLocksArray[1], !isLocksArray[2]);


		int index = candidates_.IndexOf(curCloth_);
		shipTabsPanel_.SetCurShipPoint(index, candidates_.Count);


		RefreshShip();

	}


	void InActive(GameObject go) {
		if (shipArea_ != null) {
			shipArea_.DestroyShips();
		}

	}

	void PreSwitchTab(GameObject go) {
		// The tab controller is told not to switch while a slide animation is running.
		if (isAnim_) {
			root_.SetPermiteSwitch(false);
		} else {
			root_.SetPermiteSwitch(true);
		}
	}

	bool OnClose() {
		Debug.Log("close it ");
		if (isAnim_) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Three button states: owned and equipped means take off, owned but not equipped means equip,
	/// and not owned shows the price HTML and opens buying.
	/// </summary>
	void RefreshShip() {
		descText.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetShipClothDesc(curCloth_.GetId()));
		nameTxt.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetShipClothName(curCloth_.GetId()));

		selectedFlag.active = WarShipManager.GetInstance().GetClothId() == curCloth_.GetId();

		if (curCloth_.IsBought()) {
			buyHtml.SetActive(false);

			if (WarShipManager.GetInstance().GetClothId() == curCloth_.GetId()) {
				takeOffLabel.Refresh();

				UIEventListener.Get(buyOrUseBtn).onClick = OnTakeOff;
			} else {
				equipLabel.Refresh();
                UIEventListener.Get(buyOrUseBtn).onClick = OnUse;
			}

		} else {
			//更新值!!!
			equipLabel.SetNull();
			buyHtml.SetActive(true);
			string contentStr = LanguageManager.GetInstance().GetText(LanguageWarshipKey.warship_buy_html.ToString());

			// The displayed price is the cloth's currency count after the session's discount, then
			// shortened by CutDownNum for display.
			int curPrice = SessionManager.GetInstance().GetDiscountResult(9, curCloth_.GetCurrencyCount());
			contentStr = string.Format(contentStr, CurrencyUtility.CutDownNum(curPrice), MoneyTypeHelper.GetCurrencyIconKey(curCloth_.GetCurrencyType()));

			buyHtml.SendMessage("SetHtml", contentStr, SendMessageOptions.DontRequireReceiver);

			UIEventListener.Get(buyOrUseBtn).onClick = OnBuy;
		}
	}

	/// <summary>
	/// Local state only changes when the server replies: OnTakeOffSuccess calls TakeOffCloth and
	/// redraws.
	/// </summary>
	void OnTakeOff(GameObject go) {
		SocketNetCommand command = new SocketNetCommand(this, 23603, new CSharpCallbackFun(OnTakeOffSuccess));
		command.AddField("cloth", 0);
		SocketManager.GetInstance().Send(command);
	}

	void OnUse(GameObject go) {
		SocketNetCommand command = new SocketNetCommand(this, 23602, new CSharpCallbackFun(OnUseSuccess));
		command.AddField("cloth", curCloth_.GetId());
		SocketManager.GetInstance().Send(command);
	}

	/// <summary>
	/// The purchase confirmation is handled by ClothBuyPanel. OnBuySuccess runs only when it
	/// reports success.
	/// </summary>
	void OnBuy(GameObject go) {
		ClothBuyPanel cbp = ClothBuyPanel.Create(preBuyPanel, curCloth_, new CSharpCallbackFun(OnBuySuccess));
		cbp.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
	}

	void OnBuySuccess(MiniJson.JsonValue json) {
		WarShipManager.GetInstance().BuyCloth(curCloth_);

		//refresh
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.warship_bought_tip.ToString()));
		RefreshShip();

		// The current cloth is now owned, so only the center slot's lock overlay needs clearing.
		shipArea_.GetCenterShip().ActiveLock(false);
	}
	
	void OnUseSuccess(MiniJson.JsonValue json) {
		WarShipManager.GetInstance().EquipCloth(curCloth_);
		
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.dialog_suit_has_equiped.ToString()));
		RefreshShip();
	}
	
	void OnTakeOffSuccess(MiniJson.JsonValue json) {
		WarShipManager.GetInstance().TakeOffCloth();
		
		WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageWarshipKey.cloth_take_off_success_tip.ToString()));
		RefreshShip();
	}

	/// <summary>
	/// The current cloth advances first, so the model built here is the next of the new current.
	/// The old left slot is reused for it. Example: slots A,B,C with current B become current C,
	/// and the left slot is rebuilt with D.
	/// </summary>
	void OnNext(GameObject go) {
		if (isAnim_) {
			return;
		}
		ShipClothInfo old = curCloth_; 
		ShipClothInfo warshipInfo = GetNextShipInfo(curCloth_);

		Debug.Log("call onNext " + warshipInfo.GetId());

		OnChangeShip(warshipInfo);

		// The name says "pre", but this holds the next cloth after the new current.
		ShipClothInfo preInfo = GetNextShipInfo(curCloth_);
		shipArea_.GetLeftShip().DestroyShip();
		
		ShipBehaviour shipBeh = ShipFactory.GetInstance().BuildShipCloth(preInfo.GetId(), badgeId_);
		shipArea_.GetLeftShip().SetShipBehaviour(shipBeh.gameObject);

		isAnim_ = true;
		shipArea_.PlayMovingAction(true,  new CSharpEventCallback(OnLeftAnimFinish));
	}
	
	/// <summary>
	/// Mirror of OnNext: the right slot is rebuilt with the previous of the new current. Example:
	/// slots A,B,C with current B become current A, and the right slot is rebuilt with D when A is
	/// first in a four-item list.
	/// </summary>
	void OnPre(GameObject go) {
		if (isAnim_) {
			return;
		}

		ShipClothInfo old = curCloth_;
		ShipClothInfo warshipInfo = GetPreShipInfo(curCloth_);

		Debug.Log("call OnPre " + warshipInfo.GetId());

		OnChangeShip(warshipInfo);

		ShipClothInfo preInfo = GetPreShipInfo(curCloth_);
		shipArea_.GetRightShip().DestroyShip();

		ShipBehaviour shipBeh = ShipFactory.GetInstance().BuildShipCloth(preInfo.GetId(), badgeId_);
		shipArea_.GetRightShip().SetShipBehaviour(shipBeh.gameObject);
		
		isAnim_ = true;
		shipArea_.PlayMovingAction(false, new CSharpEventCallback(OnRightAnimFinish));
	}

	void OnChangeShip(ShipClothInfo newShipCloth) {
		curCloth_ = newShipCloth;
		RefreshShip();

	}
	
	/// <summary>
	/// The slot objects are rotated right. Example: the rebuilt right D becomes left, old left A
	/// becomes center and old center B becomes right, giving D,A,B.
	/// </summary>
	void OnRightAnimFinish() {
		isAnim_ = false;
		GameObject leftObj = shipArea_.GetLeftShip().GetShipBehaviour();
		GameObject centerObj = shipArea_.GetCenterShip().GetShipBehaviour();
		GameObject rightObj = shipArea_.GetRightShip().GetShipBehaviour();
		shipArea_.SetShips(rightObj, leftObj, centerObj);

		RefreshShip();
		bool[] isLocksArray = GetThreeShipLock();
		shipArea_.SetShipLocks(!isLocksArray[0], !isLocksArray[1], !isLocksArray[2]);

		int index = candidates_.IndexOf(curCloth_);
		shipTabsPanel_.SetCurShipPoint(index, candidates_.Count);
	}

	/// <summary>
	/// The slot objects are rotated left. Example: old center B becomes left, old right C becomes
	/// center and the rebuilt left D becomes right, giving B,C,D.
	/// </summary>
	void OnLeftAnimFinish() {

		isAnim_ = false;
		GameObject leftObj = shipArea_.GetLeftShip().GetShipBehaviour();
		GameObject centerObj = shipArea_.GetCenterShip().GetShipBehaviour();
		GameObject rightObj = shipArea_.GetRightShip().GetShipBehaviour();
		shipArea_.SetShips(centerObj, rightObj, leftObj);

		RefreshShip();
		bool[] isLocksArray = GetThreeShipLock();
		shipArea_.SetShipLocks(!isLocksArray[0], !isLocksArray[1], !isLocksArray[2]);

		int index = candidates_.IndexOf(curCloth_);
		shipTabsPanel_.SetCurShipPoint(index, candidates_.Count);
	}

	/// <summary>
	/// Returns bought flags ordered previous, current, next. Callers negate them into lock states.
	/// </summary>
	bool[] GetThreeShipLock() {
		bool[] isLocksArray = new bool[3];
		ShipClothInfo preInfo = GetPreShipInfo(curCloth_);
		isLocksArray[0] = preInfo.IsBought();
		isLocksArray[1] = curCloth_.IsBought();
		ShipClothInfo nextInfo = GetNextShipInfo(curCloth_);
		isLocksArray[2] = nextInfo.IsBought();
		return isLocksArray;
	}
	
	ShipClothInfo GetNextShipInfo(ShipClothInfo shipClothInfo) {
		int index = candidates_.IndexOf(shipClothInfo);
		// Wraps past the end. With 4 cloths, index 3 gives (3+1)%4 = 0. A cloth not in the list
		// gives IndexOf -1, which maps to index 0.
		index = (index + 1) % candidates_.Count;
		ShipClothInfo curShipClothInfo = candidates_[index];
		return curShipClothInfo;
	}
	
	ShipClothInfo GetPreShipInfo(ShipClothInfo shipClothInfo) {
		int index = candidates_.IndexOf(shipClothInfo);
		index--;
		// Wraps before the start. With 4 cloths, index 0 becomes -1 and then 4 + -1 = 3.
		if (index < 0) {
			index = candidates_.Count + index;
			Debug.Log ("cur index is " + index);
		}
		
		ShipClothInfo curShipClothInfo = candidates_[index];
		return curShipClothInfo;
	}

}
