/*
 * Builds and drives one row of a sailor-token switch list from a SailorTokenInfo. Create loads the
 * prefab, parents it, and gives the row its data and a callback. Init then fills the row once, and
 * Refresh rewrites its icon and title. A press is passed back through the callback with the row
 * itself, so the owner can read GetData and toggle SetSelect.
 */
using UnityEngine;

public class SailorTokenSwitchListItemController : MonoBehaviour {

    public delegate void SailorTokenDelegate (SailorTokenSwitchListItemController item);

    public Transform iconTrans;
    public UILabel titleLab;
    public Transform backgroundTrans;
    public GameObject starPointObj;
    public GameObject gotSailorObj;
    public ImageWordsShift wordsShift;
    
    SailorTokenInfo item_;
    SailorTokenDelegate callback_;
    
    static string GUI_PATH = "GUI/Sailor/SailorTokenSwitchListItem";
    /// <summary>
    /// Refresh appends this to the name, with {0} as the token count. For example, a count of 3
    /// gives " x3" wrapped in an NGUI color tag, and the leading space keeps it apart from the
    /// name.
    /// </summary>
    static string SWITCH_TOKEN_TITLE_FORMAT = " [8cc763]x{0}[-]";
    
    public void Start() {
        if (wordsShift != null) {
            wordsShift.Refresh();
        }
    }
    
    public static SailorTokenSwitchListItemController Create(SailorTokenInfo item, SailorTokenDelegate callback, GameObject parent) {
        GameObject guiGo = (GameObject)Instantiate(Resources.Load(GUI_PATH));
        NGUIUtility.SetParent(guiGo, parent);
        
        // Only z is changed, and only after SetParent, so the row keeps its parented x and y and
        // is set to local depth -1.
        Vector3 tmp = guiGo.transform.localPosition;
        tmp.z = -1;
        guiGo.transform.localPosition = tmp;
        
        SailorTokenSwitchListItemController controller = guiGo.GetComponent<SailorTokenSwitchListItemController>();
        controller.Init(item, callback);
        
        return controller;
    }
    
    private void Init(SailorTokenInfo item, SailorTokenDelegate callback) {
        item_ = item;
        callback_ = callback;
        
        // The marker is visible only when HasSailor is true for this token.
        NGUITools.SetActive(gotSailorObj, item_.HasSailor());
        
        Refresh();
        
        // Init is only reached through Create, so each row gets exactly one star prefab under
        // starPointObj.
        GameObject starGo = (GameObject)Instantiate((GameObject)Resources.Load(GlobalConfig.GetSailorStarPrefab(item_.GetStar())));
        NGUIUtility.SetParent(starGo, starPointObj);
    }
    
    public void Refresh () {
        NGUIUtility.SetSprite(item_.GetIcon(), iconTrans);
        titleLab.text = item_.GetName();
        
        // The star value is used as an index into sailorQualityColors, so it must be within that
        // array's range.
        titleLab.color = ColorsFactory.GetInstance().sailorQualityColors[item_.GetStar()];
        string numTxt = string.Format(SWITCH_TOKEN_TITLE_FORMAT, item_.GetNum());
        titleLab.text = titleLab.text + numTxt;
    }
    
    public void OnButtonDown(GameObject sender) {
        // If no callback was given, a press is ignored.
        if (callback_ == null) {
            return;
        }

        callback_(this);
    }
    
    public void SetSelect(bool val) {
        if (val) {
            NGUIUtility.SetWidgetColor(ColorsFactory.GetInstance().listSelectedColor, backgroundTrans);
        } else {
            NGUIUtility.SetWidgetColor(Color.white, backgroundTrans);
        }
    }
    
    public SailorTokenInfo GetData () {
        return item_;
    }
}
