/*
 * Drives a tab panel that lists opponents from a server request and a row of reward boxes unlocked
 * by success count. The tab's NextFrame event calls OnRequest, which sends 24003. The success
 * handler stores the session, the remaining and success counts, the collected box types and the
 * opponent list, then calls ActiveTab to rebuild both grids. ActiveTab also runs on each tab
 * activation and redraws from these cached fields. Box items report a claimed box back through
 * AddBoxGetted, so later redraws mark it as taken.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awake fetches this component and subscribes to its events, so it must be on the same object.
/// </summary>
[RequireComponent(typeof(TabItemController))]
public class SixteenPiratePanel : MonoBehaviour
{
    private TabItemController tabroot_ = null;

    private bool IsRequest_ = false;
    private int remainCount_;
    private int successCount_;
    private int cup_;

    public UILabel lbHead;
    public UILabel lbRemainCount;
    public UILabel lbSuccessCount;
    public UIGrid uiGrid;
    public GameObject preItem;
    public UIGrid uiGridBox;
    public GameObject boxPreItem;
    private List<GameObject> itemList_ = new List<GameObject>();
    private List<BudoItemInfo> infoList_ = new List<BudoItemInfo>();

    List<GameObject> boxList_ = new List<GameObject>();
    /// <summary>
    /// Box types already collected: filled from the reply's boxGetted list and by AddBoxGetted, and
    /// compared against each config's Type.
    /// </summary>
    List<int> boxGetted_ = new List<int>();
    /// <summary>
    /// Box reward configs from BudoManager, replaced on every ActiveTab.
    /// </summary>
    private Dictionary<int,BudoRewardConfig> config_ = new Dictionary<int,BudoRewardConfig>();

    private void Awake()
    {
        tabroot_ = gameObject.GetComponent<TabItemController>();
        // Listeners are registered under this instance's id.
        tabroot_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
        tabroot_.AddEventListener("InActiveTab", InActiveTab, GetInstanceID().ToString());
        tabroot_.AddEventListener("NextFrame", NextFrame, GetInstanceID().ToString());
    } 

    public void NextFrame(GameObject go)
    {
        OnRequest();
    }
    public void InitGUI()
    {
        // The header, the remaining count and the success count are formatted from localized
        // templates with the cached values.
        this.lbHead.text = string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.budo_sixteen_info.ToString()),cup_);
        this.lbRemainCount.text =string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.today_remain_challenge_count.ToString()),remainCount_);
        this.lbSuccessCount.text =string.Format(LanguageManager.GetInstance().GetText(LanguageBudoKey.challenge_success_count.ToString()),successCount_);

    }
    public void ActiveTab(GameObject go)
    {
        this.InitGUI();

        //排行榜
        foreach (GameObject tempData in itemList_)
        {
            // Old rows are destroyed before rebuilding so that repeated activations do not stack
            // duplicates.
            GameObject.Destroy(tempData);
        }
        itemList_.Clear();

        for (int i = 0; i < infoList_.Count; i++)
        {
            BudoItemInfo info = infoList_[i];
            // Rank follows the order the server sent, starting at 1.
            info.Rank = i + 1;
            int preI = i;
            // The name starts with a winner flag, then the index. For example, a winner at index 3
            // becomes "1103" plus the prefab name, and a non-winner at index 12 becomes "012" plus
            // it.
            if (i < 10)
            {
                preI = i + 100;//因为后台没加0,所以加100
            }

            GameObject item = (GameObject)GameObject.Instantiate(this.preItem);
            item.SetActive(true);
            item.name = info.IsWinner?"1"+ preI +item.name:"0"+ preI +item.name;
            SixteenPirateItem pirateItem = item.GetComponent<SixteenPirateItem>();
            pirateItem.UpdateItem(info);
            // Rows for winners get their button disabled.
            pirateItem.SetBtnEnabled(!info.IsWinner);
            NGUIUtility.SetParent(item, uiGrid.gameObject);
            itemList_.Add(item);
        }

        //箱子
        foreach (GameObject data in boxList_)
        {
            GameObject.Destroy(data);
        }
        boxList_.Clear();

        // Group 3 holds the box rewards; each entry's Type is both the success count needed and
        // the id the box item sends when claiming.
        this.config_ = BudoManager.GetInstance().GetConfig(3);
        // The template is enabled while it is cloned and disabled again after the loop, so it
        // stays hidden in the grid.
        this.boxPreItem.gameObject.SetActive(true);

        if (this.config_ != null)
        {
            int index = 0;
            foreach (KeyValuePair<int, BudoRewardConfig> data in config_)
            {
                bool isGetted = false;
                bool isCanReceive = false;
                BudoRewardConfig config = data.Value;
                // For example, a box with Type 5 is receivable once successCount_ is 5 or more.
                isCanReceive = this.successCount_ >= config.Type;

                // The box counts as collected if any entry in boxGetted_ equals its Type.
                foreach (int get in boxGetted_)
                {
                    isGetted = config.Type == get || isGetted;
                }

                GameObject item = NGUITools.AddChild(uiGridBox.gameObject, boxPreItem);
                item.SetActive(true);
                // index is the box's position in the dictionary's order, which the item uses to
                // pick its sprite.
                item.GetComponent<SixteenPiratelBoxItem>().Init(index, isCanReceive, isGetted,config);
                boxList_.Add(item);
                index++;
            }

        }
        this.boxPreItem.gameObject.SetActive(false);
        // Both grids are flagged to re-lay out their children after the rebuild.
        uiGridBox.repositionNow = true;

        this.preItem.gameObject.SetActive(false);
        uiGrid.repositionNow = true;
    }
    public void InActiveTab(GameObject go)
    {

    }
    #region 请求排行榜
    /// <summary>
    /// Only the first call sends; the flag is cleared only when the request fails, so later
    /// activations redraw cached data without asking again.
    /// </summary>
    public void OnRequest()
    {
        if (IsRequest_)
        {
            return;
        }
        IsRequest_ = !IsRequest_;

        // Both callbacks are registered; only the failure path resets the request flag.
        SocketNetCommand packet = new SocketNetCommand(this, 24003, new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnRequestSucceess)),
            new CSharpCallbackFun(new SystemDelegate.NetDelegate(OnRequestFail)));
        SocketManager.GetInstance().Send(packet);
    }
    public void OnRequestSucceess(MiniJson.JsonValue json)
    {
        cup_ = json.Get("session").GetInt();
        remainCount_ = json.Get("remainCount").GetInt();
        successCount_ = json.Get("successCount").GetInt();
        // boxGetted is read from the reply before the redraw so that collected boxes show
        // correctly.
        GlobalConfigManager.GetListValues(json,boxGetted_,"boxGetted");

        MiniJson.JsonValue json2 = json.Get("pirateArray");
        // The list is cleared first so that a new reply replaces, rather than extends, the
        // ranking.
        infoList_.Clear();
        for (int i = 0; i < json2.GetLength(); i++)
        {
            BudoItemInfo info = new BudoItemInfo();
            info.LoadPerson(json2.Get(i));
            infoList_.Add(info);
        }
        // Redraws straight away with the new data.
        this.ActiveTab(this.gameObject);
    }
    /// <summary>
    /// When the opponent list is empty, shows the tab's no-data panel and hides the box grid's
    /// parent; otherwise it reverses both.
    /// </summary>
    public void CheckNoDataPanel()
    {
        if (infoList_.Count==0)
        {
            tabroot_.AddNoDataPanel();
            this.uiGridBox.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            this.uiGridBox.transform.parent.gameObject.SetActive(true);
            tabroot_.RemoveNoDataPanel();
        }
    }
    public void OnRequestFail(MiniJson.JsonValue json)
    {
        // Clearing the flag lets a later NextFrame send the request again.
        IsRequest_ = false;
        this.CheckNoDataPanel();
    }
    #endregion

    /// <summary>
    /// Called by a box item after a successful claim so that the next ActiveTab shows the box as
    /// collected.
    /// </summary>
    public void AddBoxGetted(int value)
    {
        boxGetted_.Add(value);
    }
}
