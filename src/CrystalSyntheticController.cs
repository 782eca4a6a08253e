/*
 * Drives the crystal synthesis tab. It lists the player's crystal stacks, shows the selected
 * crystal beside the next-level crystal it would become, and sends a synthesis request to the
 * server. Selection arrives from list rows through OnSelectItem. RefreshUI then rebuilds the
 * labels from currentItem_. Success and failure replies refresh the labels and rows, and success
 * also plays syntheticAnim. The tab host may switch away only while that animation is idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrystalSyntheticController : TabItemController
{
	const string GUI_PATH = "GUI/Crystal/CrystalSyntheticPanel";
	/// <summary>
	/// The first argument is the property name and the second is its value, giving for example
	/// "Attack +5".
	/// </summary>
	const string PROP_FORMAT = "{0} +{1}";
	
	public UIGrid uiGrid;
	public Transform switchLabelTrans;
	public Transform destListLabelTrans;
	public Transform tipConsumeCoinLabelTrans;
	public Transform iconTrans;
	public Transform nameTrans;
	public Transform numTrans;
	public Transform originCrystalTrans;
	public Transform destIconTrans;
	public Transform destNameTrans;
	public Transform destNumTrans;
	public Transform destCrystalTrans;
	public CrystalSyntheticAnim syntheticAnim;
	
	/// <summary>
	/// Null means no row is selected; RefreshUI then blanks every detail label.
	/// </summary>
	private CrystalSyntheticListItemController currentItem_;
	private List<CrystalSyntheticListItemController> items_ = new List<CrystalSyntheticListItemController>();
	
	public static CrystalSyntheticController Create()
	{
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		CrystalSyntheticController controller = go.GetComponent<CrystalSyntheticController>();
		controller.Init();
		return controller;
	}
	
	public void Init()
	{
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_synthetic"), switchLabelTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_label_current_crystal"), destListLabelTrans);
	}
	
	private void RefreshUI()
	{
		if (currentItem_ == null)
		{
			NGUIUtility.SetLabelText(string.Empty, tipConsumeCoinLabelTrans);
			NGUITools.SetActive(iconTrans.gameObject, false);
	 		NGUIUtility.SetLabelText(string.Empty, nameTrans);
	 		NGUIUtility.SetLabelText(string.Empty, numTrans);
	 		NGUIUtility.SetLabelText(string.Empty, originCrystalTrans);
	 		NGUITools.SetActive(destIconTrans.gameObject, false);
	 		NGUIUtility.SetLabelText(string.Empty, destNameTrans);
	 		NGUIUtility.SetLabelText(string.Empty, destNumTrans);
	 		NGUIUtility.SetLabelText(string.Empty, destCrystalTrans);
	 		return;
		}
		
		CrystalItem currentItem = currentItem_.GetItem();
		
		// The coin cost depends on the current crystal level, while the number of crystals
		// consumed is one global value.
		NGUIUtility.SetLabelText(
			string.Format(LanguageManager.GetInstance().GetText("dialog_crystal_synthetic_consume_notify"), 
				GlobalConfigManager.GetCrystalSyntheticCostCoin(currentItem.GetLevel()), 
				GlobalConfigManager.CrystalSyntheticConsumeCrystal),
				tipConsumeCoinLabelTrans);
		NGUITools.SetActive(iconTrans.gameObject, true);
		KnapsackItemHelper knapsackItemHelper = KnapsackItemHelper.Create(currentItem.GetItem());
		NGUIUtility.SetSprite(knapsackItemHelper.GetIcon(), iconTrans, true);
		NGUIUtility.SetLabelText(knapsackItemHelper.GetName(), nameTrans);
		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_num_notify"), 
			currentItem.GetNum()), numTrans);
		NGUIUtility.SetLabelText(string.Format(PROP_FORMAT, 
			currentItem.GetBattleProp().GetPropTypeText(), currentItem.GetBattleProp().GetValue()), originCrystalTrans);
		// The right-hand panel shows the next crystal's icon, the count the player already owns
		// and its property. At max level it shows only the max-level notice.
		if (HasNextLevel(currentItem))
		{
			CrystalConfig config = GetNextConfig(currentItem);
			NGUITools.SetActive(destIconTrans.gameObject, true);
			NGUIUtility.SetSprite(KnapsackManager.GetInstance().GetIcon(config.GetKnapsackType()), destIconTrans, true);
	 		NGUIUtility.SetLabelText(KnapsackManager.GetInstance().GetItemName(config.GetKnapsackType()), destNameTrans);
	 		NGUIUtility.SetLabelText(string.Format(LanguageManager.GetInstance().GetText("dialog_sailor_token_switch_num_notify"), 
	 				KnapsackManager.GetInstance().GetItemNum(config.GetKnapsackType())), destNumTrans);
	 		NGUIUtility.SetLabelText(string.Format(PROP_FORMAT, 
	 			config.GetBattleProp().GetPropTypeText(), config.GetBattleProp().GetValue()), destCrystalTrans);
		}
		else
		{
			NGUITools.SetActive(destIconTrans.gameObject, false);
	 		NGUIUtility.SetLabelText(string.Empty, destNameTrans);
	 		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_crystal_synthetic_max_limit_notify"), destNumTrans);
	 		NGUIUtility.SetLabelText(string.Empty, destCrystalTrans);
		}
	}
	
	/// <summary>
	/// The previous row loses its highlight before the new one gets it. Passing null clears the
	/// selection.
	/// </summary>
	public void OnSelectItem(CrystalSyntheticListItemController item)
	{
		if (currentItem_ != null)
		{
			currentItem_.SetSelect(false);
		}
		currentItem_ = item;
		if (currentItem_ != null)
		{
			currentItem_.SetSelect(true);
		}
		RefreshUI();
	}
	
	/// <summary>
	/// Blocks tab switching and closing while the synthesis effect is playing.
	/// </summary>
	public override bool IsPermiteSwitch()
	{
		return !syntheticAnim.IsAnim();
	}
	
	/// <summary>
	/// Checks are made in this order: selection, next level exists, enough crystals, enough coin.
	/// Only the first failing check shows its tip, and the request is sent only when all pass.
	/// </summary>
	public void OnSynthetic()
	{
		if (currentItem_ == null)
		{
			return;
		}
		
		CrystalItem item = currentItem_.GetItem();
		if (!HasNextLevel(item))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_crystal_synthetic_max_limit_notify"));
			return;
		}
		if (item.GetNum() < GlobalConfigManager.CrystalSyntheticConsumeCrystal)
		{
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("basic_no_enough_knapsack_item"), 
					KnapsackItemHelper.Create(item.GetItem()).GetName()));
			return;
		}
		if (!PlayerInfo.GetInstance().IsCoinEnough(GlobalConfigManager.GetCrystalSyntheticCostCoin(item.GetLevel())))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_coin"));
			return;
		}
		
		SocketNetCommand command = new SocketNetCommand(21110, 
			new SystemDelegate.NetDelegate(OnSyntheticSuccess), 
			new SystemDelegate.NetDelegate(OnSyntheticFail));
		// Only the source crystal id is sent; the server decides the result.
		command.AddField("crystal", item.GetID());
		SocketManager.GetInstance().Send(command);
	}
	
	private void OnSyntheticSuccess(MiniJson.JsonValue jsonData)
	{
		// Currency is applied first so that the refreshed labels show the new counts.
		NetUtility.ProcessCurrency(jsonData, true);
		RefreshUI();
 		RefreshItems();
 		syntheticAnim.PlayAnimation();
	}
	
	private void OnSyntheticFail(MiniJson.JsonValue jsonData)
	{
		// If the stack ran out, the selection is dropped so the panel does not describe a crystal
		// the player no longer has.
		if (currentItem_.GetItem().GetNum() <= 0)
		{
			OnSelectItem(null);
		}
		else
		{
			RefreshUI();
		}
 		RefreshItems();
	}
	
	public override void ActiveTab()
	{
		NGUITools.SetActive(gameObject, true);
		base.ActiveTab();
		// Each activation starts with nothing selected.
		OnSelectItem(null);
	}
	
	public override void NextFrame()
	{
		base.NextFrame();
		RefreshItems();
	}
	
	public override void InActiveTab()
	{
		base.InActiveTab();
		NGUITools.SetActive(gameObject, false);
	}
	
	
	/// <summary>
	/// Rows are built once, from the crystal stacks present at the first call, sorted by
	/// KnapsackGroupComparer. Later calls only refresh those rows, and each row hides itself when
	/// its count reaches 0.
	/// </summary>
	private void RefreshItems()
	{
		if (items_.Count == 0)
		{
			List<KnapsackItem> itemList = KnapsackManager.GetInstance().GetItemsByGroup(KnapsackGroupType.Crystal);
			itemList.Sort(new KnapsackGroupComparer());
			foreach (KnapsackItem item in itemList)
			{
				items_.Add(CrystalSyntheticListItemController.Create(CrystalManager.GetInstance().Get((int)item.GetItemType()), 
				new CrystalSyntheticListItemController.CrystalSyntheticDelegate(OnSelectItem), uiGrid.gameObject));
			}
		}
		else
		{
			foreach (CrystalSyntheticListItemController item in items_)
			{
				item.Refresh();
			}
		}
		uiGrid.Reposition();
	}
	
	public bool HasNextLevel(CrystalItem item)
	{
		return GetNextConfig(item) != null;
	}
	
	/// <summary>
	/// Treats the next id as a knapsack type. When the config has no crystal for it, the result is
	/// null, which HasNextLevel reads as max level.
	/// </summary>
	public CrystalConfig GetNextConfig(CrystalItem item)
	{
		return CrystalManager.GetInstance().GetConfig((KnapsackType)item.GetConfig().GetNextId());
	}
}
