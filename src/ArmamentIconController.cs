/*
 * Shows one required upgrade item: its icon, tinted grey when none is owned, and an owned/required
 * count. SetItem stores the item and calls Refresh. Refresh reads counts from KnapsackManager each
 * time, so calling it again picks up inventory changes. A null item hides the widget. OnDetail
 * shows the item's description as a tip at the tapped object.
 */
using UnityEngine;

public class ArmamentIconController : MonoBehaviour {
  public Transform iconTrans;
  public Transform itemIconTrans;
  public Transform numTrans;

  private KnapsackItem item_;

  private static string ICON_FRAME_SPRITE = "frame_2";
  /// <summary>
  /// Grey tint applied to both icon widgets when the player owns none of the item type.
  /// </summary>
  private static Color INVIDE_COLOR = 
      new Color(0.38039216f, 0.34901962f, 0.34901962f, 1.0f);
  private static string NUM_FORMAT = "{0}/{1}";
  /// <summary>
  /// NGUI colour markup that shows the owned count in red.
  /// </summary>
  private static string COLOR_NUM_FORMAT = "[FF0000]{0}[-]/{1}";
  public void SetItem(KnapsackItem item) {
    item_ = item;
    Refresh();
  }

  public void Refresh() {
    if (null == item_) {
      NGUITools.SetActive(gameObject, false);
      return;
    }
    NGUITools.SetActive(gameObject, true);
    bool hasItem = KnapsackManager.GetInstance().HasItem(
        item_.GetItemType());
    if (hasItem) {
      NGUIUtility.SetWidgetColor(Color.white, iconTrans);
      NGUIUtility.SetWidgetColor(Color.white, itemIconTrans);
    } else {
      NGUIUtility.SetWidgetColor(INVIDE_COLOR, iconTrans);
      NGUIUtility.SetWidgetColor(INVIDE_COLOR, itemIconTrans);
    }
    // The count is red only when some are owned but fewer than needed, e.g. 2 of 5 gives
    // "[FF0000]2[-]/5". Zero owned gives a plain "0/5" because the icon is already greyed, and 6
    // of 5 is also plain.
    if (KnapsackManager.GetInstance().GetItemNum(
            item_.GetItemType()) > 0 
        && KnapsackManager.GetInstance().GetItemNum(
            item_.GetItemType()) < item_.GetNum()) {
      NGUIUtility.SetLabelText(string.Format(
                                   COLOR_NUM_FORMAT, 
                                   KnapsackManager.GetInstance().GetItemNum(
                                       item_.GetItemType()),
                                   item_.GetNum()), numTrans);
    } else {
      NGUIUtility.SetLabelText(string.Format(NUM_FORMAT, 
                                             KnapsackManager.GetInstance().GetItemNum(
                                                 item_.GetItemType()),
                                             item_.GetNum()), numTrans);
    }
    KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);
    // Step books show their reward icon over the frame sprite. Other items put the reward icon
    // straight into the item slot and hide the upper icon.
    if (helper.IsArmamentStepBook()) {
      NGUITools.SetActive(iconTrans.gameObject, true);
      NGUITools.SetActive(itemIconTrans.gameObject, true);
      NGUIUtility.SetSprite(helper.GetRewardIcon(), iconTrans);
      NGUIUtility.SetSprite(ICON_FRAME_SPRITE, itemIconTrans);
    } else {
      NGUITools.SetActive(iconTrans.gameObject, false);
      NGUITools.SetActive(itemIconTrans.gameObject, true);
      NGUIUtility.SetSprite(helper.GetRewardIcon(), itemIconTrans);
    }
  }

  public void OnDetail(GameObject target) {
    LightTipController.Create(KnapsackItemHelper.Create(item_).GetDesc(), 14, 
                              target.transform.position);
  }
}
