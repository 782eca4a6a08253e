/*
 * Renders one armament entry in a list and reports clicks on it. Create instantiates the row
 * prefab under a parent and runs Init, which stores the item and the click callback, fills the
 * widgets through Refresh and clears the selection marker. Refresh can be called again after the
 * shared ArmamentItem changes. SetSelect toggles the highlight, which the owning panel drives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
 
public class ArmamentListItemController : MonoBehaviour {
  private const string GUI_PATH = "GUI/Armament/ArmamentListItem";
  /// <summary>
  /// Number of bonus slots a row can show. bonusValues is sized to match, and any further bonuses
  /// are not displayed.
  /// </summary>
  private const int MAX_ATTR_SIZE = 2;

  private const string NAME_FORMAT = "{0} ";
  private const string LABEL_FORMAT = "{0}: ";
  private const string ADD_VALUE_FORMAT = "+{0}";

  private const string LABEL_NAME = "Label";
  private const string VALUE_NAME = "Value";

  public delegate void ArmamtDelegate(ArmamentListItemController item);

  // 舰装图标
  public Transform iconTrans;

  // 舰装名称
  public Transform nameTrans;

  // 阶级
  public Transform stepTrans;

  // 等级
  public Transform levelTrans;
  
  // 属性列表
  public GameObject[] bonusValues = new GameObject[MAX_ATTR_SIZE];

  // 选择标示
  public GameObject selectObj;

  public WidgetsSequence widgetsSequence;

  public bool isShowBonus;

  /// <summary>
  /// The item this row displays. It is the object the caller passed in, so Refresh picks up changes
  /// made to it elsewhere.
  /// </summary>
  private ArmamentItem item_;
  private ArmamtDelegate finalCallback_;

  public static ArmamentListItemController Create(GameObject preObj, ArmamentItem item,
                                  ArmamtDelegate callback, GameObject parent) {
    GameObject b = Object.Instantiate(preObj) as GameObject;
    NGUIUtility.SetParent(b, parent);
    Vector3 bpos = b.transform.localPosition;
    // Pushes the row to z = -1 relative to its parent after parenting.
    bpos.z = -1;
    b.transform.localPosition = bpos;
    ArmamentListItemController c = b.GetComponent<ArmamentListItemController>();
    c.Init(item, callback);
    return c;
  }

  private void Init(ArmamentItem item, ArmamtDelegate callback) {
    item_ = item;
    finalCallback_ = callback;
    Refresh();
    SetSelect(false);
  }

  public void Refresh() {
    NGUIUtility.SetSprite(item_.GetIcon(), iconTrans);

    NGUIUtility.SetLabelText(string.Format(NAME_FORMAT, item_.GetName()), nameTrans);
    NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetArmamentColor((int)(item_.GetQuality())), nameTrans);
    // The step badge is a sprite named after the step number, so step 3 uses sprite "3". A step of
    // 0 or below hides the badge.
    if (item_.GetStep() > 0) {
      NGUIUtility.SetSprite(item_.GetStep().ToString(), stepTrans, true);
      NGUITools.SetActive(stepTrans.gameObject, true);
    } else {
      NGUITools.SetActive(stepTrans.gameObject, false);
    }
    NGUIUtility.SetLabelText(string.Format(ADD_VALUE_FORMAT, item_.GetLevel()), levelTrans);
    if (isShowBonus) {
      ShowBonusInfo(item_.GetLevelConfig().GetBonus());
    }
    widgetsSequence.Refresh();
  }

  private void ShowBonusInfo(List<BattlePropInfo> bonuses) {
    int i = 0;
    foreach (BattlePropInfo bonus in bonuses) {
      // Stops after MAX_ATTR_SIZE entries, so with three bonuses only the first two slots are
      // filled.
      if (i > MAX_ATTR_SIZE - 1) {
        return;
      }
      ShowBonus(bonus, bonusValues[i]);
      ++i;
    }

    // With exactly one bonus, i ends at 1 and the unused second slot is hidden. With two bonuses,
    // i ends at 2 and both slots stay visible.
    if ((i == MAX_ATTR_SIZE - 1)) {
      NGUITools.SetActive(bonusValues[i], false);
    }
  }

  private void ShowBonus(BattlePropInfo bonus, GameObject bonusValueObj) {
    Transform labelTrans = bonusValueObj.transform.FindChild(LABEL_NAME);
    Transform valueTrans = bonusValueObj.transform.FindChild(VALUE_NAME);
    NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, bonus.GetPropTypeText()), labelTrans);
    NGUIUtility.SetLabelText(bonus.GetValue().ToString(), valueTrans);
    NGUITools.SetActive(bonusValueObj, true);
  }

  public void OnButtonDown(GameObject sender) {
    if (finalCallback_ == null) {
      return;
    }
    finalCallback_(this);
  }

  public void SetSelect(bool val) {
    if (selectObj == null) {
      return;
    }
    NGUITools.SetActive(selectObj, val);
  }

  public ArmamentItem GetItem() {
    return item_;
  }
}
