/*
 * Builds and drives one token row in a list. Create instantiates the row prefab under a parent,
 * and Init fills the icon, name, count, description and source text from a SailorTokenInfo. The
 * two buttons report back through the SailorTokenDelegate given at creation. The row hides itself
 * when the count is zero, and End detaches and destroys it.
 */
using UnityEngine;

public class SailorTokenItemController : MonoBehaviour
{
    public ImageWordsShift wordsShift;
    public Transform iconTrans;
    public Transform titleTrans;
    public Transform titleNumTrans;
    public Transform contentTrans;
    public Transform extraInfoTrans;
    public Transform bgTrans;
    public WidgetsSequence widgetsSequence;
    public Transform switchTrans;
    public Transform exchangeTrans;
    public GameObject exchangeObj;
    public GameObject starPointObj;
    public GameObject gotSailorObj;

    private const string GUI_PATH = "GUI/Sailor/SailorTokenItem";
    private const string START_STATE = "task_bg_start";
    private const string FINISH_STATE = "task_bg_finish";
    private const string TITLE_NUM_FORMAT = " x{0}";
    private const string EXTRA_FORMAT = "{0}{1}";

    private SailorTokenInfo item_;
    private SailorTokenDelegate listCallback_;

    public void Start()
    {
        if (wordsShift != null) {
            wordsShift.Refresh();
        }
   }

    public static SailorTokenItemController Create(SailorTokenInfo item, SailorTokenDelegate callback, GameObject parent)
    {
        // Loads the prefab from Resources on each call and parents it, then sets local z to -1
        // while keeping x and y.
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(obj, parent);  
        Vector3 pos = obj.transform.localPosition;
        pos.z = -1;    
        obj.transform.localPosition = pos;

        SailorTokenItemController controller = obj.GetComponent<SailorTokenItemController>();    
        controller.Init(item, callback);
        return controller;
    }

    void Init(SailorTokenInfo item, SailorTokenDelegate callback)
    {
        item_ = item;
        listCallback_ = callback;

        // Rows with no tokens stay in the hierarchy but inactive, so a count of 0 produces an
        // invisible row.
        if (item_.GetNum() > 0) {
            NGUITools.SetActive(gameObject, true);
        } else {
            NGUITools.SetActive(gameObject, false);
        }

        NGUIUtility.SetSprite(item_.GetIcon(), iconTrans);

        NGUIUtility.SetLabelText(item_.GetName(), titleTrans);
        // The star value is used directly as an index into the quality color table, so it must
        // fall inside that table's range.
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[item_.GetStar()], titleTrans);

        NGUIUtility.SetLabelText(string.Format(TITLE_NUM_FORMAT, item_.GetNum()), titleNumTrans);
        NGUIUtility.SetLabelText(item_.GetDesc(), contentTrans);
        // The extra line is the localized copy prefix followed by the chapter name that the
        // manager stored as extra info.
        NGUIUtility.SetLabelText(string.Format(EXTRA_FORMAT, LanguageManager.GetInstance().GetText("drop_copy"), item_.GetExtraInfo()), extraInfoTrans);
        
        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_switch"), switchTrans);
        if (item_.IsStart()) {
            NGUIUtility.SetSprite(FINISH_STATE, bgTrans);
            NGUITools.SetActive(exchangeObj, false);
        } else {
            NGUIUtility.SetSprite(FINISH_STATE, bgTrans);
            // The exchange button shows only outside the Start state, and only while the sailor is
            // not yet owned.
            NGUITools.SetActive(exchangeObj, !item_.HasSailor());
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_button_invite"), exchangeTrans);
        }

        NGUITools.SetActive(gotSailorObj, item_.HasSailor());
    
        // Each Init call adds a fresh star prefab under starPointObj.
        GameObject star = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(GlobalConfig.GetSailorStarPrefab(item_.GetStar())));
        NGUIUtility.SetParent(star, starPointObj);

        // Lays the row out again after its labels and active children have changed.
        widgetsSequence.Refresh();
    }

    /// <summary>
    /// OnSwitch passes true and OnExchange passes false as the delegate's isBool argument, which is
    /// how the listener tells the two buttons apart.
    /// </summary>
    public void OnSwitch()
    {
        listCallback_(this, true);
    }

    public void OnExchange()
    {
        listCallback_(this, false);
    }

    public SailorTokenInfo GetItem()
    {
        return item_;
    }

    public void End()
    {
        // Unparenting first takes the row out of its parent at once, because Unity applies the
        // destroy only at the end of the frame.
        transform.parent = null;
        DestroyObject(gameObject);
    }

    public delegate void SailorTokenDelegate(SailorTokenItemController item, bool isBool);
}
