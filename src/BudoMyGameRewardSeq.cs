/*
 * Writes reward amounts into a display. SetRewardInfo reads coin, diamond, repute and pirate-coin
 * items, using 0 for any missing item, and hands them to SetContent. SetContent fills the labels,
 * adds the separator and refreshes the sequence. SetHtmlContent instead formats the NGUIHTML
 * template with amounts and currency icon keys.
 */
using UnityEngine;

/// <summary>
/// 描画和设置顺序
/// </summary>

public class BudoMyGameRewardSeq : MonoBehaviour
{
    public string strSplit;

    public UILabel strContent;
    public UILabel lbcoin;
    public UILabel lbdiamond;
    public UILabel lbrepute;
    public UILabel lbAccumul;//累计海贼币

	public WidgetsSequence seq;

    public void SetHtmlContent(string str, int coin, int diamond, int repute, int Accumul)
    {
        // Indexes 0 to 8 of the template receive text, amounts and icon keys in order. The result
        // overwrites the html field, so a later call formats already-filled text.
        string value = string.Format(GetComponent<NGUIHTML>().html,
                                     new object[] 
                                     { 
                                       str, 
                                       CurrencyUtility.CutDownNum(coin),
                                       MoneyTypeHelper.GetCurrencyIconKey(MoneyType.Coin),
                                       diamond,                           
                                       MoneyTypeHelper.GetCurrencyIconKey(MoneyType.Diamond), 
                                       repute,
                                       MoneyTypeHelper.GetCurrencyIconKey(MoneyType.Repute), 
                                       Accumul, 
                                       MoneyTypeHelper.GetCurrencyIconKey(MoneyType.Repute) 
                                     });

        GetComponent<NGUIHTML>().html = value;
    }

    public void SetContent(string str, int coin, int diamond, int repute, int pirateCoin)
    {
        strContent.text = str;

        // Only the coin amount goes through CurrencyUtility.CutDownNum. The other amounts are
        // printed as plain integers.
        lbcoin.text = CurrencyUtility.CutDownNum(coin).ToString() + strSplit;
        lbdiamond.text = diamond.ToString() + strSplit;
        lbrepute.text = repute.ToString() + strSplit;
        lbAccumul.text = pirateCoin.ToString() + strSplit;   

        // Refreshed after the labels change so the sequence works from the new text.
        seq.Refresh();
    }
    
    public void SetRewardInfo(string str,  RewardInfo info)
    {       
       	// Each missing item type yields 0 rather than a null access.
       	int coin = info.GetItem(KnapsackType.Coin) != null ? info.GetItem(KnapsackType.Coin).GetNum() : 0;
        int diamond = info.GetItem(KnapsackType.Money) != null ? info.GetItem(KnapsackType.Money).GetNum() : 0;
        int repute = info.GetItem(KnapsackType.Repute) != null ? info.GetItem(KnapsackType.Repute).GetNum() : 0;
        int pirateCoin = info.GetItem(KnapsackType.PirateCoin) != null ? info.GetItem(KnapsackType.PirateCoin).GetNum() : 0;       
        SetContent(str, coin, diamond, repute, pirateCoin);
    }
}
