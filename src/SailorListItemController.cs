/*
 * Drives one row of the sailor list. Create instantiates the row prefab under a parent, and Init
 * marks the row as NoData. The caller then either sets a sailor with SetSailor and calls
 * SetHasData, or calls SetNoData. The action button's label depends on the sailor's state, and
 * OnSelectSailor routes a press the same way: a working sailor is fired, a sailor on an adventure
 * opens the maze tab panel, and any other sailor goes through confirmation dialogs to an expel
 * request. Fire and expel send socket commands whose success handlers update SailorManager and
 * then call the refresh callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SailorListItemController : MonoBehaviour
{
    public Transform expelButtonTrans;
    public GameObject dataObj;
    public Transform noDataTrans;
    public Transform recruitLabelTrans;
    public GameObject perfectJobObj;

    /// <summary>
    /// The row's sailor. SetNoData and a successful expel reset it to null, so the button handlers
    /// depend on SetSailor having been called first.
    /// </summary>
    protected SailorInfo sailor_;
    protected ItemState state_;
    /// <summary>
    /// Kept in a field only for the expel request; the fire request builds a local command instead.
    /// </summary>
    protected SocketNetCommand loadCommand_;
    /// <summary>
    /// Called after a successful fire or expel so the owner can rebuild its list. It may be unset,
    /// so each call checks for null first.
    /// </summary>
    protected SystemDelegate.VoidDelegate refreshCallback_;

    private static string GUI_PATH = "GUI/Sailor/SailorListItem";
    /// <summary>
    /// Called with this row by OnButtonDown; SetCallback sets it.
    /// </summary>
    private SailorListDelegate callback_;

    public enum ItemState
    {
        HasData,
        NoData
    }

    public virtual void Start()
    {

    }

    public static SailorListItemController Create(GameObject parent)
    {

        GameObject itemObj = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
        NGUIUtility.SetParent(itemObj, parent);
        // Changes only the z component of the row's local position, passing -1 as the value for z.
        itemObj.transform.localPosition = NGUIUtility.GetRefineVec(itemObj.transform.localPosition, Vector3Flag.z, -1);
        SailorListItemController ctrl = itemObj.GetComponent<SailorListItemController>();
        // Init marks the row NoData and sets the recruit label text; the row shows a sailor only
        // after SetHasData.
        ctrl.Init();
        return ctrl;
    }

    public void Init()
    {
        state_ = ItemState.NoData;
        LanguageManager languageManager = LanguageManager.GetInstance();
        NGUIUtility.SetLabelText(languageManager.GetText("sailor_recruit_verb"), recruitLabelTrans);
    }


    /// <summary>
    /// Checks the states in the same order SetHasData uses to pick the button label, so the action
    /// matches the text shown. Working is tested before risking.
    /// </summary>
    public virtual void OnSelectSailor(GameObject target)
    {
        if (sailor_.IsWorking())
        {
            OnFireSailor();
        }
        else if (sailor_.GetIsRisking())
        {
            OpenAdventure();
        }
        else
        {
            OnExpelSailor();
        }
    }

    protected virtual void OnFireSailor()
    {
        SocketNetCommand command = new SocketNetCommand((short)HotNetCommand.FireSailor,
                                        new SystemDelegate.NetDelegate(OnFireSuccess),
                                        new SystemDelegate.NetDelegate(OnFireFail));
       
        command.AddField("id", sailor_.GetID());
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Applies the currency in the reply and takes the sailor out of its work cabin through
    /// SailorManager. It then redraws the data area and switches the button to the expel label and
    /// color, which is what SetHasData shows for an idle sailor.
    /// </summary>
    protected virtual void OnFireSuccess(MiniJson.JsonValue json)
    {
        NetUtility.ProcessCurrency(json, true);
        SailorManager.GetInstance().FireSailor(sailor_);
        SailorUtility.Assemble(dataObj.transform, sailor_);

        NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_expel_verb"), expelButtonTrans);
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().expelSailorColor, expelButtonTrans);
        if (refreshCallback_ != null)
        {
            refreshCallback_();
        }
    }

    protected void OnFireFail(MiniJson.JsonValue json)
    {

    }

    private void OnExpelSailor()
    {
        UIConfirmController.CreateWithText(OnExpelSailorAgain, null, 
            LanguageManager.GetInstance().GetText("dialog_expel_sailor"));
    }
    /// <summary>
    /// Second step after the first confirmation. Sailors below 4 stars are expelled at once. Those
    /// with 4 or more stars need another confirmation whose text is formatted with the star count;
    /// a 5-star sailor, for example, gets the template filled with 5.
    /// </summary>
    private void OnExpelSailorAgain(GameObject go)
    {
        if (sailor_.GetStar() < 4)
        {

            RequestExpel(this.gameObject);
        }
        else
        {
            UIAuthConfirmController.CreateWithText(RequestExpel, null,
            string.Format(LanguageManager.GetInstance().GetText("dialog_expel_sailor_again"), sailor_.GetStar()));
        }
    }

    private void RequestExpel(GameObject go)
    {
        // Checked here because both confirmation paths end in this method. A sailor on an
        // adventure gets a tip, and no request is sent.
        if (sailor_.GetIsRisking())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_not_dismiss_sailor_in_adventure"));
            return;
        }
        loadCommand_ = new SocketNetCommand((short)HotNetCommand.ExpelSailor,
                                        new SystemDelegate.NetDelegate(OnExpelSuccess),
                                        new SystemDelegate.NetDelegate(OnExpelFail));
        
        loadCommand_.AddField("id", sailor_.GetID());
        SocketManager.GetInstance().Send(loadCommand_);
    }

    /// <summary>
    /// SailorManager removes the sailor from the ship, its cabins and the scene. sailor_ is cleared
    /// before the refresh callback so the row no longer holds the expelled sailor.
    /// </summary>
    private void OnExpelSuccess(MiniJson.JsonValue jsonData)
    {
        NetUtility.ProcessCurrency(jsonData, true);
        SailorManager.GetInstance().ExpelSailor(sailor_);
        sailor_ = null;
        if (refreshCallback_ != null)
        {
            refreshCallback_();
        }
    }
    private void OnExpelFail(MiniJson.JsonValue json)
    {
        
    }

    /// <summary>
    /// Needs sailor_ set by SetSailor. Fills the data panel and sets the button text from the
    /// sailor's state, plus the color for fire and expel. It then shows the data object, hides the
    /// empty placeholder, and shows the perfect-job marker only when the sailor is at its dream
    /// work.
    /// </summary>
    public void SetHasData()
    {
        state_ = ItemState.HasData;
        SailorUtility.Assemble(dataObj.transform, sailor_);
        if (sailor_.IsWorking())
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_fire_verb"), expelButtonTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().fireSailorColor, expelButtonTrans);
        }
        else if (sailor_.GetIsRisking())
        {
            // Only the text changes for an adventuring sailor; the label keeps whatever color it
            // had before.
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("dialog_check_adventure"), expelButtonTrans);
        }
        else
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("sailor_expel_verb"), expelButtonTrans);
            NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().expelSailorColor, expelButtonTrans);
        }
        
		NGUITools.SetActive(dataObj, true);
		NGUITools.SetActive(noDataTrans.gameObject, false);
        // Turns on colliders under the data object; SetNoData turns on the placeholder's colliders
        // instead.
        HTUtility.EnableCollider(dataObj.transform);
        NGUITools.SetActive(perfectJobObj, sailor_.IsAtDreamWork());
    }

    private void OpenAdventure(){
       
        UITabsComponent tabComponent = UITabsComponent.Create("Maze/Prefabs/UIMazeTabPanel");
        StartCoroutine(DelayOpen(tabComponent));


    }
    /// <summary>
    /// Yielding a non-null value that is not a yield instruction waits one frame, so tab index 1 is
    /// selected on the frame after the panel is created.
    /// </summary>
    private IEnumerator DelayOpen(UITabsComponent tab){
        yield return 1;
        tab.SelectTabByIndex(1);
    }

    public void SetNoData()
    {

        state_ = ItemState.NoData;
        sailor_ = null;
		NGUITools.SetActive(dataObj,false);
		NGUITools.SetActive(noDataTrans.gameObject,true);
        HTUtility.EnableCollider(noDataTrans);

    }

    /// <summary>
    /// True after Init and after SetNoData, and false after SetHasData.
    /// </summary>
    public bool IsNoData()
    {
        return state_ == ItemState.NoData;
    }

    public void SetSailor(SailorInfo sailor)
    {
        sailor_ = sailor;
    }

    public SailorInfo GetSailor()
    {
        return sailor_;
    }

    public void SetRefreshCallback(SystemDelegate.VoidDelegate func)
    {
        refreshCallback_ = func;
    }

    public void SetCallback(SailorListDelegate callback)
    {
        callback_ = callback;
    }

    public delegate void SailorListDelegate( SailorListItemController item);
    /// <summary>
    /// Forwards a press on the row to the SetCallback delegate; does nothing when none is set.
    /// </summary>
    public virtual void  OnButtonDown(GameObject sender)
    {
        if ( callback_ == null) return;
        callback_(this);
    }
}
