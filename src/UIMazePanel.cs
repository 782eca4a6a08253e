/*
 * Drives the maze entry tab. Awake creates and loads a MazeDoc, subscribes to two network
 * notifications and the icon-selection event, wires the change and start buttons, requests maze
 * info and fills the UI. ActiveTab rebuilds the sailor icon grid. InitUI settles MazeManager's
 * CurMazeID and the selected icon, either restored from the saved doc or picked fresh, then shows
 * difficulty, time limit and coin/exp rewards. Starting checks sailors, selection and level, then
 * Continue may ask the player to pay when no free runs remain. MazeManager.Instance holds the
 * shared state: current maze, current sailor and doc.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIMazePanel : UIRootComponent
{
    public GameObject btnChange;
    public GameObject btnStart;

    public UILabel labDiff;
    public UILabel labLimitTime;
    public UILabel labBonus;
    public UILabel labAvailCount;
    public UILabel tagDiff;
    public UILabel tagLimitTime;
    public UILabel tagBonus;

    public UISprite[] sprIcons;
    public UILabel[] labContents;

    public GameObject iconPrefab;
    public UIGrid grid;
    /// <summary>
    /// Filled by ActiveTab; the start button reads sailors.Count, so ActiveTab must have run before
    /// the button is pressed.
    /// </summary>
    private Dictionary<long, SailorInfo> sailors = null;
    private UIMazePlayerIcon lastSelectedIcon;
    /// <summary>
    /// Set only by OnFetchMazeInfoEventHandler; Start keeps waiting until then.
    /// </summary>
    private bool isLoaded = false;
    /// <summary>
    /// Set by InitUI when the saved doc is restored. It makes the change button refuse, and the
    /// start button resume the saved maze without any checks.
    /// </summary>
    public bool isFromDoc = false;
    /// <summary>
    /// Set by the change button so the InitUI call that follows keeps the chosen CurMazeID instead
    /// of resetting it to -1; that InitUI clears the flag again.
    /// </summary>
    private bool isChange = false;


    private string UI_MAZE_LOADING = "Maze/Prefabs/UI_Loading";
    private const short NOTICE_STRATEGY_OVER = 23900;
    private const short NOTICE_FETCH_MAZE_INFO_OVER = 23904;
    private TabItemController root_;
    private static UIEventListener.VoidDelegate lm;

    void Awake()
    {
        root_ = gameObject.GetComponent<TabItemController>();
        root_.AddEventListener("ActiveTab", ActiveTab, GetInstanceID().ToString());
        MazeManager.Instance.Doc = new MazeDoc();
        MazeManager.Instance.Doc.Load();

        EventNotificationCenter.GetInstance().AddListener(NOTICE_STRATEGY_OVER.ToString(), OnStartNetEventHandler);

        EventNotificationCenter.GetInstance().AddListener(NOTICE_FETCH_MAZE_INFO_OVER.ToString(), OnFetchMazeInfoEventHandler);

        UIEventListener.Get(btnChange).onClick += (GameObject go) =>
        {
            if (isFromDoc)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_continue_game_change.ToString()));
                return;
            }
            List<MazeConfig> configList = new List<MazeConfig>();
            // Candidates are configs whose Type differs from the current one, so a change always
            // switches difficulty type.
            foreach (KeyValuePair<int, MazeConfig> pair in MazeManager.Instance.MazeConfigInfo)
            {
                if (pair.Value.Type != MazeManager.Instance.CurConfig.Type)
                {
                    configList.Add(pair.Value);
                }
            }
            // The int overload of Random.Range excludes its upper bound, so any candidate index
            // from 0 to Count - 1 can be picked.
            MazeManager.Instance.CurMazeID = configList[UnityEngine.Random.Range(0, configList.Count)].ID;
            isChange = true;
            InitUI();
        };

        UIEventListener.Get(btnStart).onClick += (GameObject go) =>
        {
            if (isFromDoc)
            {
                // The resume path loads the saved maze straight away and skips the sailor, level
                // and free-count checks.
                SessionManager.GetInstance().SetStepsPage(new MazeStepStep());
                MazeScene scene = MazeScene.Create(MazeManager.Instance.CurMazeID, null);

                HTSceneManager.GetInstance().LoadScene(scene);
                return;
            }

            if (sailors.Count == 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_empty_sailor.ToString()));
            }
            else if (null == lastSelectedIcon)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_not_selected_sailor.ToString()));
            }
            else if (lastSelectedIcon.SailorData.GetLevel() >= PlayerInfo.GetInstance().GetLevel())
            {
                var dlg = ConfirmDlg.CreateConfirm((GameObject sender) =>
                {
                    Continue();
                }, (GameObject sender) =>
                {
                }, LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_sailor_lv_greater_owner.ToString()), true);
                // A 2000 × 2000 collider on the dialog catches clicks around it so they do not
                // reach the panel behind.
                var bc = dlg.gameObject.AddComponent<BoxCollider>();
                bc.center = Vector3.zero;
                bc.size = new Vector3(2000, 2000);
                dlg.SetIsHideMaskLayer(false);
                dlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
            }
            else
            {
                Continue();
            }
        };

        // The event is static, so this handler is removed in OnDestroy.
        UIMazePlayerIcon.OnSelectedEvent += OnIconSelected;
        grid.repositionNow = true;
        MazeManager.Instance.SendFetchMazeInfoMsg();
        InitUI();
    }

    private void OnIconSelected(UIMazePlayerIcon icon)
    {
        // Removes the highlight from the previously selected icon, so only one icon stays
        // highlighted. CurSailorID is later read by the result panel.
        if (null != lastSelectedIcon)
        {
            lastSelectedIcon.sprSelected.gameObject.SetActive(false);
        }
        icon.sprSelected.gameObject.SetActive(true);
        lastSelectedIcon = icon;
        MazeManager.Instance.CurSailorID = icon.SailorData.GetID();
    }

    private void ClearItems()
    {
        Transform tLayout = grid.transform;
        while (tLayout.childCount > 0)
        {
            // DestroyImmediate is needed because plain Destroy is deferred, so childCount would
            // never fall and the loop would not end. It also keeps stale children away from
            // InitUI's Find("0").
            DestroyImmediate(tLayout.GetChild(0).gameObject);
        }
    }

    public void ActiveTab(GameObject go)
    {
        ClearItems();

        sailors = MazeManager.Instance.LoadSailors();
        List<SailorInfo> sortList = new List<SailorInfo>(sailors.Values);
        // Sorting uses SailorInfo's own comparison. Icons are named by a running index that counts
        // only shown sailors, so the first shown icon is always "0".
        sortList.Sort();
        int i = 0;
        foreach (SailorInfo info in sortList)
        {
            // Sailors for whom GetIsRisking is true are skipped and do not use up an index.
            if (info.GetIsRisking())
            {
                continue;
            }
            GameObject clone = NGUITools.AddChild(grid.gameObject, iconPrefab);
            clone.name = i.ToString();
            UIMazePlayerIcon icon = clone.GetComponent<UIMazePlayerIcon>();
            if (null != icon)
            {
                icon.SetContent(info);
            }
            ++i;
        }
        grid.repositionNow = true;
    }

    IEnumerator Start()
    {
        // Polls once per frame until the maze-info notification sets isLoaded.
        while (!isLoaded)
        {
            yield return null;
        }
    }

    void Continue()
    {
        if (MazeManager.Instance.AvailCount == 0)
        {
            int moneyRequire = 0;
            int hasBuyCount = MazeManager.Instance.HasBuyCount;
            int maxNum = GlobalConfigManager.BuyMazeGameCountMoney.Length;
            // Clamps the purchase count to the last price entry. With 3 prices, 5 purchases use
            // index 2 and 1 purchase uses index 1.
            hasBuyCount = hasBuyCount < maxNum ? hasBuyCount : maxNum - 1;
            moneyRequire = SessionManager.GetInstance().GetDiscountResult(14, GlobalConfigManager.BuyMazeGameCountMoney[hasBuyCount]);

            var dlg = ConfirmDlg.CreateHtmlConfirm((GameObject sender) =>
            {
                // Money is checked when the player confirms, not when the dialog opens.
                if (PlayerInfo.GetInstance().GetMoney() < moneyRequire)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("basic_no_enough_money"));
                }
                else
                {
                    MazeManager.Instance.SendStartGameMsg(MazeManager.Instance.CurMazeID);
                }
            }, null, string.Format(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_html_tip_desc.ToString()), moneyRequire), true); dlg.SetIsHideMaskLayer(false);
            dlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
        }
        else
        {
            MazeManager.Instance.SendStartGameMsg(MazeManager.Instance.CurMazeID);
        }
    }

    void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener(NOTICE_STRATEGY_OVER.ToString(), OnStartNetEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener(NOTICE_FETCH_MAZE_INFO_OVER.ToString(), OnFetchMazeInfoEventHandler);
        UIMazePlayerIcon.OnSelectedEvent -= OnIconSelected;
    }

    void InitUI()
    {
        // When Doc.IsEmpty is 0, the saved doc's maze and sailor are restored and the panel enters
        // resume mode.
        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            isFromDoc = true;
            MazeManager.Instance.CurMazeID = MazeManager.Instance.Doc.CurMazeID;
            long targetSailorID = MazeManager.Instance.Doc.CurSailorID;
            UIMazePlayerIcon icon = null;
            bool flagFind = false;
            // The loop keeps going after a match, so if several icons match, the last one wins.
            // Each match goes through OnClickEventHandler, which highlights it and raises
            // OnIconSelected.
            foreach (Transform child in grid.transform)
            {
                icon = child.gameObject.GetComponent<UIMazePlayerIcon>();
                if (icon.SailorData.GetID() == targetSailorID)
                {
                    lastSelectedIcon = icon;
                    lastSelectedIcon.OnClickEventHandler(null);
                    flagFind = true;
                }
            }
            if (!flagFind && grid.transform.childCount > 0)
            {
                // Falls back to the first icon when the grid has any.
                lastSelectedIcon = grid.transform.Find("0").gameObject.GetComponent<UIMazePlayerIcon>();
                lastSelectedIcon.OnClickEventHandler(null);
            }
        }
        else
        {
            // Selects the first icon only when nothing is selected yet, so the selection survives
            // refreshes from the change button.
            if (grid.transform.childCount > 0 && null == lastSelectedIcon)
            {
                lastSelectedIcon = grid.transform.Find("0").gameObject.GetComponent<UIMazePlayerIcon>();
                lastSelectedIcon.OnClickEventHandler(null);
            }
            // Without a pending change, CurMazeID is reset so the block below picks a new random
            // maze.
            if (!isChange)
            {
                MazeManager.Instance.CurMazeID = -1;
            }
            else
            {
                isChange = false;
            }
            if (MazeManager.Instance.CurMazeID == -1)
            {
                // The upper bound is exclusive: with 10 configs the ID is 1 to 4. If Count / 2 is
                // 1 or less, Random.Range returns 1.
                MazeManager.Instance.CurMazeID = UnityEngine.Random.Range(1, MazeManager.Instance.MazeConfigInfo.Count / 2);
            }
        }
        MazeConfig config = MazeManager.Instance.CurConfig;

        int limitTime = config.TimeLimit;
        int coin = config.AddCoin;
        int exp = config.AddExp;
        int type = config.Type;

        // Type 1 shows the easy text; every other type shows hard.
        labDiff.text = type == 1 ? LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_easy.ToString()) : LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_hard.ToString());
        labLimitTime.text = MazeManager.Instance.TimeToString(limitTime);
        Dictionary<string, int> dic = new Dictionary<string, int>();
        // The keys double as sprite names, so the first two icon slots show "coin" and "exp".
        // sprIcons and labContents need at least two entries.
        dic.Add("coin", coin);
        dic.Add("exp", exp);
        int i = 0;

        foreach (KeyValuePair<string, int> key in dic)
        {
            sprIcons[i].gameObject.SetActive(true);
            sprIcons[i].spriteName = key.Key;
            labContents[i].text = CurrencyUtility.CutDownNum(key.Value);
            ++i;
        }
        // Remaining slots are hidden and cleared; labContents must be at least as long as
        // sprIcons.
        for (int j = i; j < sprIcons.Length; ++j)
        {
            sprIcons[j].gameObject.SetActive(false);
            labContents[j].text = string.Empty;
        }
    }

    void OnStartNetEventHandler()
    {
        SessionManager.GetInstance().SetStepsPage(new MazeStepStep());
        // Loads the scene for CurMazeID, the same way the resume path in the start button does.
        MazeScene scene = MazeScene.Create(MazeManager.Instance.CurMazeID, null);

        HTSceneManager.GetInstance().LoadScene(scene);
    }

    void OnFetchMazeInfoEventHandler()
    {
        // Shows the free-run count and sets isLoaded, which ends the wait loop in Start.
        labAvailCount.text = string.Format(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_count_free_time.ToString()), MazeManager.Instance.AvailCount);
        isLoaded = true;
    }

}
