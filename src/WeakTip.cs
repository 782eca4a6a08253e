
/// <summary>
/// Carries one notice: a WeakType plus one payload, picked by the constructor used, which is an int
/// value, a text or a KnapsackItem. Fields not set by that constructor keep their defaults.
/// KnapsackTipController reads the type and the item, and SetKnapsackItem can attach an item
/// afterwards.
/// </summary>
public class WeakTip {
    public enum WeakType {
        None = 0,
        AddCoin,
        AddMoney,
        AddRepute,
        AddEng,
        DecCoin,
        DecMoney,
        DecRepute,
        DecEng,
        Tip,
        AddKnapsackItem,
        DecKnapsackItem,
        AddScore,
        CostScore,
		AddFame,
		CostFame,
        AddPirateCoin,
        DecPirateCoin,
    }
    private int value_;
    private WeakTip.WeakType tipType_;
    private string desc_;
    private KnapsackItem item_;

    public WeakTip(int val, WeakTip.WeakType weakType) {
        value_ = val;
        tipType_ = weakType;
    }

    public WeakTip(string val, WeakTip.WeakType weakType) {
        desc_ = val;
        tipType_ = weakType;
    }

    public WeakTip(KnapsackItem val, WeakTip.WeakType weakType) {
        item_ = val;
        tipType_ = weakType;
    }

    public int GetVal() {
        return value_;
    }

    public string GetDesc() {
        return desc_;
    }

    public WeakTip.WeakType GetWeakType() {
        return tipType_;
    }

    public void SetKnapsackItem(KnapsackItem k) {
        item_ = k;
    }
    public KnapsackItem GetKnapsackItem() {
        return item_;
    }
}
