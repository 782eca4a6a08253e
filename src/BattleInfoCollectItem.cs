/*
 * Fills one row of the battle attribute breakdown. Create clones a template row under a parent,
 * and Init writes the row's localized source name and its eight attribute values into the labels.
 * Init picks one format string first and then applies it to every value, so the color and rate
 * flags change only how the numbers are wrapped, not which fields are shown.
 */
using UnityEngine;

public class BattleInfoCollectItem : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel hpLabel;
    public UILabel attackLabel;
    public UILabel armorLabel;
    public UILabel motionLabel;
    public UILabel hitLabel;
    public UILabel dodgeLabel;
    public UILabel criticalLabel;
    public UILabel tenacityLabel;

    /// <summary>
    /// NGUI color markup: the value is wrapped in an orange color tag that is closed by "[-]".
    /// </summary>
    private static string COLOR_FORMAT = "[e98e3a]{0}[-]";
    private static string RATE_FORMAT = "{0}%";
    /// <summary>
    /// Format for this instance. It stays plain unless Init picks the colored or the percent form.
    /// </summary>
    private string format_ = "{0}";

    public static BattleInfoCollectItem Create(
        GameObject preItem, 
        GameObject parent, 
        BattleInfoCollectType collectType
        )
    {
        GameObject go = GameObject.Instantiate(preItem) as GameObject;
        // The template is cloned as it is, so the copy is activated explicitly before it is
        // parented and initialized.
        go.SetActive(true);
        NGUIUtility.SetParent(go, parent);
        BattleInfoCollectItem item = go.GetComponent<BattleInfoCollectItem>();
        item.Init(collectType);
        return item;
    }

    public void Init(BattleInfoCollectType collectType)
    {
        nameLabel.text = collectType.GetLocalName();
        BattleInfo info = collectType.GetInfo();

        if (collectType.IsSpecailColor())
        {
            format_ = COLOR_FORMAT;
        }

        // This check runs after the color flag, so a type with both flags gets the percent format
        // and loses the color. Rate values are stored in tenths: an hp_ of 125 becomes 12.5 and
        // shows as "12.5%".
        if (collectType.IsRate())
        {
            format_ = RATE_FORMAT;
            hpLabel.text = string.Format(format_, (info.hp_ * 1.0f / 10.0f).ToString());
            attackLabel.text = string.Format(format_, (info.attack_ * 1.0f / 10.0f).ToString());
            armorLabel.text = string.Format(format_, (info.armor_ * 1.0f / 10.0f).ToString());
            motionLabel.text = string.Format(format_, (info.motion_ * 1.0f / 10.0f).ToString());
            hitLabel.text = string.Format(format_, (info.hit_ * 1.0f / 10.0f).ToString());
            dodgeLabel.text = string.Format(format_, (info.dodge_ * 1.0f / 10.0f).ToString());
            criticalLabel.text = string.Format(format_, (info.critical_ * 1.0f / 10.0f).ToString());
            tenacityLabel.text = string.Format(format_, (info.tenacity_ * 1.0f / 10.0f).ToString());
        }
        else
        {
            hpLabel.text = string.Format(format_, info.hp_.ToString());
            attackLabel.text = string.Format(format_, info.attack_.ToString());
            armorLabel.text = string.Format(format_, info.armor_.ToString());
            motionLabel.text = string.Format(format_, info.motion_.ToString());
            hitLabel.text = string.Format(format_, info.hit_.ToString());
            dodgeLabel.text = string.Format(format_, info.dodge_.ToString());
            criticalLabel.text = string.Format(format_, info.critical_.ToString());
            tenacityLabel.text = string.Format(format_, info.tenacity_.ToString());
        }        
    }
}
