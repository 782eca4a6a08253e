/*
 * Drives the maze HUD: button presses become broadcast events or item-use requests sent through
 * MazeManager, and replies from the event center update item counts, timers and reward totals.
 * Awake registers three message listeners and the button callbacks, then InitUI fills the labels,
 * resuming time and rewards from the saved doc when it is not empty; OnDestroy removes the same
 * listeners. Start hooks the player's move and pass events, which keep the navigation path in step
 * and end the run. Each frame Update counts down the rush and navigation effects, turns the guide
 * arrow and advances the play clock, which TimeTick mirrors into MazeManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 走迷宫游戏界面控制器
/// </summary>
public class MazeControlPanel : UIComponent
{
    public GameObject btnLeft;
    public GameObject btnRight;
    public GameObject btnForward;
    public GameObject btnReturn;
    public GameObject btnDecal;
    public GameObject btnRush;
    public GameObject btnNav;
    public UILabel labTime;
    public UILabel labRunTime;
    public UILabel labNavTime;
    public UILabel labDiffTitle;
    public UILabel labDiff;
    public UIMazeResultPanel tipPanel;
    public CurrencyAnimEffect labCoin;
    public CurrencyAnimEffect labExp;
    public CurrencyAnimEffect labMat;
    public UISprite icon;
    public Transform dir;
    private Quaternion dirStartRot;
    private float percent = 0f;
    private Quaternion to;
    private MazePlayer player;

    /// <summary>
    /// Whole seconds of play; counter holds the fractional total, and Update truncates it into
    /// TimeTick each frame.
    /// </summary>
    private int timeTick = 0;
    private float counter = 0;
    /// <summary>
    /// Setting it also copies the value into MazeManager.tickTime, so code reading the manager sees
    /// the same clock.
    /// </summary>
    public int TimeTick
    {
        get
        {
            return timeTick;
        }
        set
        {
            timeTick = value;
            MazeManager.Instance.tickTime = timeTick;
        }
    }

    private bool isRun = false;
    private bool isNav = false;
    private float speed = 1f;

    /// <summary>
    /// Remaining seconds of the rush and navigation effects. The value 10 doubles as the idle
    /// state: the click handlers refuse a new item unless it is exactly 10, and Update puts it back
    /// to 10 when an effect ends.
    /// </summary>
    private float runBeginTime = 10;
    private float navBeginTime = 10;

    /// <summary>
    /// Move speed before a rush, saved when the rush item is confirmed and restored when it runs
    /// out; newMoveSpeed is applied every frame while the rush lasts.
    /// </summary>
    private float oldMoveSpeed;
    private float newMoveSpeed = 2;

    private bool isGameOver;

    /// <summary>
    /// Item counts cached from the knapsack by UpdateItem; a click on an item whose count is 0
    /// sends nothing.
    /// </summary>
    private int decalItemNum = 0;
    private int rushItemNum = 0;
    private int navItemNum = 0;

    /// <summary>
    /// Rewards gathered in this run, seeded from the save in InitUI, raised by UpdateAttrib and
    /// read by MazeDocSaver when it writes the save.
    /// </summary>
    public int curAddCoin;
    public int curAddExp;
    public int curAddMat;

    private GameObject arrow;

    /// <summary>
    /// Navigation path nodes: curNode is where the player is expected to be, and nexNode is the
    /// step after it, which the arrow points toward.
    /// </summary>
    private MazeNav.ANode curNode;
    private MazeNav.ANode nexNode;

    public override void Awake()
    {
        // Each listener added here is removed in OnDestroy with the same handler.
        EventNotificationCenter.GetInstance().AddListener<MiniJson.JsonValue>(EventMiscDefine.GM_GAME_END_MSG.ToString(), OnEndNetEventHandler);
        EventNotificationCenter.GetInstance().AddListener<int>(EventMiscDefine.GM_USE_MAZE_ITEM_MSG.ToString(), OnUseMazeItemEventHandler);
        EventNotificationCenter.GetInstance().AddListener<MiniJson.JsonValue>(EventMiscDefine.GM_RECEIVE_MAZE_BOX_MSG.ToString(), OnOpenBoxEventHandler);

        UIEventListener.Get(btnLeft).onClick = OnLeftClickEventHandler;
        UIEventListener.Get(btnRight).onClick = OnRightClickEventHandler;
        // Forward uses press rather than click, so holding the button and releasing it produce
        // separate broadcasts.
        UIEventListener.Get(btnForward).onPress = OnForwardPressEventHandler;
        UIEventListener.Get(btnReturn).onClick = OnReturnClickEventHandler;
        UIEventListener.Get(btnReturn).onPress = onReturnPressEventHandler;
        UIEventListener.Get(btnDecal).onClick = OnDecalClickEventHandler;
        UIEventListener.Get(btnRush).onClick = OnRushClickEventHandler;
        UIEventListener.Get(btnNav).onClick = OnNavClickEventHandler;

        InitUI();
    }

    //控制控制面板的UI效果
    public override void Start()
    {
        player = MazeSceneBuilder.Instance.playerNode;
        // Runs after each player step. During navigation the expected node advances one step; if
        // the player's rounded grid cell is not that node, the path is recomputed by A* from the
        // player's actual cell.
        player.OnNextMoveEventHandler += delegate ()
         {
             // 用玩家的位置每次更新校正当前点
             if (isNav)
             {
                 curNode = curNode.next;
                 if (Mathf.RoundToInt(player.curPosIndex.x) != curNode.pos.x ||
                     Mathf.RoundToInt(player.curPosIndex.y) != curNode.pos.y)
                 {
                     curNode = MazeNav.Instance.AStarPathFind(player.curPosIndex);
                 }
                 // When the path search returns no node, stop here and leave nexNode as it was.
                 if (curNode == null)
                 {
                     return;
                 }
                 nexNode = curNode.next;
             }
         };

        // The guide arrow is a child of the player object and stays hidden until a navigation item
        // takes effect.
        arrow = player.gameObject.transform.Find("MazeArrow").gameObject;
        arrow.SetActive(false);

        // A pass sends the end-game request, whose reply reaches OnEndNetEventHandler; otherwise
        // the result panel is shown with no reward after 0.1 s.
        player.OnPassEventHandler += delegate (bool isPass)
        {
            if (isPass)
            {
                MazeManager.Instance.SendEndGameMsg();
            }
            else
            {
                StartCoroutine(DelayPop(null, 0.1f));
            }
        };
    }

    private void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<MiniJson.JsonValue>(EventMiscDefine.GM_GAME_END_MSG.ToString(), OnEndNetEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<int>(EventMiscDefine.GM_USE_MAZE_ITEM_MSG.ToString(), OnUseMazeItemEventHandler);
        EventNotificationCenter.GetInstance().RemoveListener<MiniJson.JsonValue>(EventMiscDefine.GM_RECEIVE_MAZE_BOX_MSG.ToString(), OnOpenBoxEventHandler);
    }

    private void OnLeftClickEventHandler(GameObject go)
    {
        EventNotificationCenter.GetInstance().Broadcast("CLICK_EVENT_LEFT");
    }

    private void OnRightClickEventHandler(GameObject go)
    {
        EventNotificationCenter.GetInstance().Broadcast("CLICK_EVENT_RIGHT");
    }

    private void OnForwardPressEventHandler(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            EventNotificationCenter.GetInstance().Broadcast("PRESSED_EVENT_FORWARD");
        }
        else
        {
            EventNotificationCenter.GetInstance().Broadcast("UNPRESSED_EVENT_FORWARD");
        }
    }

    private void OnReturnClickEventHandler(GameObject go)
    {
        // Pauses the game while the confirm dialog is open, so Update stops the clocks. Confirming
        // ends the run as not passed and shows the result panel with no reward; cancelling
        // unpauses.
        MazeManager.Instance.IsGamePaused = true;
        var dlg = ConfirmDlg.CreateConfirm((GameObject sender) =>
        {
            MazeManager.Instance.IsPass = false;
            MazeManager.Instance.IsGameOver = true;
            tipPanel.SetReward(null);
        }, (GameObject sender) =>
        {
            //取消
            MazeManager.Instance.IsGamePaused = false;
        }, LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_end_play.ToString()), true);

        // A 2000 by 2000 collider centred on the dialog takes the clicks around it, so the
        // controls underneath do not respond while it is open.
        BoxCollider bc = dlg.gameObject.AddComponent<BoxCollider>();
        bc.center = Vector3.zero;
        bc.size = new Vector3(2000, 2000);

        dlg.SetFinalDepth(UIManager.SECOND_TOP_LAYER_Z);
    }

    private void onReturnPressEventHandler(GameObject go, bool isPressed)
    {
        // Shows the go_bg child only while the return button is held down.
        go.transform.Find("go_bg").gameObject.SetActive(isPressed);
    }

    /// <summary>
    /// Only sends the request; the item takes effect when the use message arrives in
    /// OnUseMazeItemEventHandler. Nothing is sent without an item, or when the player cannot paint
    /// where it stands.
    /// </summary>
    private void OnDecalClickEventHandler(GameObject go)
    {
        if (decalItemNum == 0)
        {
            return;
        }
        if (!player.CanDecal)
        {
            return;
        }

        //使用涂鸦道具
        MazeManager.Instance.SendUseMazeItemMsg((int)KnapsackType.MazeDecalItem);

    }

    private void OnRushClickEventHandler(GameObject go)
    {
        if (rushItemNum == 0)
        {
            return;
        }
        // runBeginTime is exactly 10 only when no rush is active, so a second rush cannot be
        // requested while one is running.
        if (runBeginTime != 10)
        {
            return;
        }
        Debug.Log((int)KnapsackType.MazeRushItem);
        //使用冲刺道具
        MazeManager.Instance.SendUseMazeItemMsg((int)KnapsackType.MazeRushItem);
    }

    private void OnNavClickEventHandler(GameObject go)
    {
        if (navItemNum == 0)
        {
            return;
        }
        // Same idle check as rush: no second navigation request while one is running.
        if (navBeginTime != 10)
        {
            return;
        }
        //使用导航道具
        MazeManager.Instance.SendUseMazeItemMsg((int)KnapsackType.MazNavItem);
    }

    /// <summary>
    /// Called when an item use is confirmed. Counts are refreshed first, so the labels and zero
    /// checks reflect the spent item.
    /// </summary>
    private void OnUseMazeItemEventHandler(int type)
    {
        UpdateItem();
        if (type == (int)KnapsackType.MazeRushItem)
        {
            runBeginTime = 10;
            isRun = true;
            // Saves the speed in effect before the rush; Update sets the faster speed on the next
            // frame and puts this value back when the timer runs out.
            oldMoveSpeed = player.MoveSpeed;
        }
        else if (type == (int)KnapsackType.MazeDecalItem)
        {
            EventNotificationCenter.GetInstance().Broadcast("ITEM_SPRAY_PAINT_EVENT");
        }
        else if (type == (int)KnapsackType.MazNavItem)
        {
            navBeginTime = 10;
            isNav = true;
            arrow.SetActive(true);
            // The path starts from the player's current grid cell, and nexNode gives the arrow its
            // first direction.
            curNode = MazeNav.Instance.AStarPathFind(player.curPosIndex);
            nexNode = curNode.next;
        }
    }

    void Update()
    {
        // While the run is paused, over or passed, nothing counts down, the play clock does not
        // advance, and the arrow is hidden.
        if (MazeManager.Instance.IsGameOver || MazeManager.Instance.IsPass || MazeManager.Instance.IsGamePaused)
        {
            arrow.SetActive(false);
            return;
        }

        if (isRun)
        {
            // Example: from 10 with a 0.02 s frame, the value becomes 9.98, shown as
            // TimeToString(9) because the cast truncates; at 0 or below, the old speed comes back
            // and the state returns to idle.
            runBeginTime -= Time.deltaTime;
            if (runBeginTime <= 0)
            {
                player.MoveSpeed = oldMoveSpeed;
                labRunTime.text = "00:00";
                runBeginTime = 10;
                isRun = false;

            }
            else
            {
                player.MoveSpeed = newMoveSpeed;
                labRunTime.text = MazeManager.Instance.TimeToString((int)runBeginTime);
            }
        }
        if (isNav)
        {
            navBeginTime -= Time.deltaTime;
            if (navBeginTime <= 0)
            {
                labNavTime.text = "00:00";
                navBeginTime = 10;
                isNav = false;
            }
            else
            {
                labNavTime.text = MazeManager.Instance.TimeToString((int)navBeginTime);
            }
            if (nexNode != null)
            {
                arrow.SetActive(true);
                // Grid cell (x, y) maps to world (y, 0, -x). Example: current node (2,3) and next
                // node (3,3) give (3,0,-3) - (3,0,-2) = (0,0,-1), so the arrow faces negative z.
                var dir = new Vector3(nexNode.pos.y, 0, -nexNode.pos.x) - new Vector3(curNode.pos.y, 0, -curNode.pos.x);
                arrow.transform.forward = Vector3.Normalize(dir);
            }
        }
        else
        {
            arrow.SetActive(false);
        }

        // The float counter keeps the fractions between frames; only the truncated whole seconds
        // reach TimeTick and the label.
        counter += Time.deltaTime;
        TimeTick = (int)counter;
        labTime.text = MazeManager.Instance.TimeToString(TimeTick);

    }

    private void InitUI()
    {
        dirStartRot = dir.rotation;
        // IsEmpty 0 means a saved run exists, so the clock resumes from its saved time instead of
        // zero.
        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            TimeTick = MazeManager.Instance.Doc.CurTime;
            counter = TimeTick;
            labTime.text = MazeManager.Instance.TimeToString(TimeTick);
        }
        else
        {
            counter = 0;
            TimeTick = 0;
            labTime.text = MazeManager.Instance.TimeToString(0);
        }
        labDiffTitle.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_title.ToString());
        int type = MazeManager.Instance.CurConfig.Type;
        // Config type 1 shows the easy text; every other type shows the hard text.
        labDiff.text = (type == 1 ? LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_easy.ToString()) : LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_diff_hard.ToString()));

        if (null != icon)
        {
            var cur = MazeManager.Instance.Sailors[MazeManager.Instance.CurSailorID];
            icon.spriteName = cur.GetIconImage();
        }

        UpdateItem();

        // Reward totals resume from the save in the same way, and are then copied to MazeManager's
        // totals.
        if (MazeManager.Instance.Doc.IsEmpty == 0)
        {
            curAddCoin = MazeManager.Instance.Doc.CurCoin;
            curAddExp = MazeManager.Instance.Doc.CurExp;
            curAddMat = MazeManager.Instance.Doc.CurMat;
        }
        else
        {
            curAddCoin = 0;
            curAddExp = 0;
            curAddMat = 0;
        }

        labCoin.targetLabel.text = curAddCoin + "";
        labExp.targetLabel.text = curAddExp + "";
        labMat.targetLabel.text = curAddMat + "";

        MazeManager.Instance.totalCoin = curAddCoin;
        MazeManager.Instance.totalExp = curAddExp;
        MazeManager.Instance.totalMat = curAddMat;
        tipPanel.gameObject.SetActive(false);
        btnReturn.transform.Find("Label").gameObject.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText(LanguageBasicKey.basic_return.ToString());
    }

    /// <summary>
    /// Reads the three item counts from the knapsack and writes each into its button's count label
    /// through a localised format string.
    /// </summary>
    private void UpdateItem()
    {
        var rush = KnapsackManager.GetInstance().Get(KnapsackType.MazeRushItem);
        var decal = KnapsackManager.GetInstance().Get(KnapsackType.MazeDecalItem);
        var nav = KnapsackManager.GetInstance().Get(KnapsackType.MazNavItem);

        decalItemNum = decal.GetNum();
        rushItemNum = rush.GetNum();
        navItemNum = nav.GetNum();

        btnDecal.transform.Find("paintright_num").gameObject.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_decal_tag_desc.ToString()), decalItemNum);
        btnRush.transform.Find("speedup_num").gameObject.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_rush_tag_desc.ToString()), rushItemNum);
        btnNav.transform.Find("nav_num").gameObject.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_nav_tag_desc.ToString()), navItemNum);
    }

    /// <summary>
    /// Opening a box adds its rewards and refreshes the item counts, then writes the save at once
    /// so the saved totals include the gain.
    /// </summary>
    private void OnOpenBoxEventHandler(MiniJson.JsonValue reward)
    {
        UpdateAttrib(reward);
        UpdateItem();

        MazeDocSaver.Instance.SaveOnce();
    }

    /// <summary>
    /// The end-of-game reply adds its rewards, and the result panel opens with that reward one
    /// second later.
    /// </summary>
    private void OnEndNetEventHandler(MiniJson.JsonValue reward)
    {
        UpdateAttrib(reward);

        StartCoroutine(DelayPop(reward, 1));
    }

    /// <summary>
    /// Coin and exp are added only when positive. The four element materials are summed into the
    /// single material total, each playing its own animation. Example: material 10 with air 3 and
    /// fire 2 plays 10+3, then 13+2, and ends at 15.
    /// </summary>
    private void UpdateAttrib(MiniJson.JsonValue reward)
    {
        if (reward.Get("addCoin").GetInt() > 0)
        {
            var oldVal = this.curAddCoin;
            labCoin.Play(oldVal, reward.Get("addCoin").GetInt());
            this.curAddCoin = oldVal + reward.Get("addCoin").GetInt();
            MazeManager.Instance.totalCoin = curAddCoin;
        }
        if (reward.Get("addSailorExp").GetInt() > 0)
        {
            var oldVal = this.curAddExp;
            labExp.Play(0, reward.Get("addSailorExp").GetInt());
            this.curAddExp = oldVal + reward.Get("addSailorExp").GetInt();
            MazeManager.Instance.totalExp = curAddExp;
        }

        RewardInfo rewardInfo = new RewardInfo();
        rewardInfo.Init(reward);
        KnapsackItem item = null;
        item = rewardInfo.GetItem(KnapsackType.MetallAir);
        if (item != null && item.GetNum() > 0)
        {
            var oldVal = this.curAddMat;
            labMat.Play(oldVal, item.GetNum());
            this.curAddMat = oldVal + item.GetNum();
        }
        item = rewardInfo.GetItem(KnapsackType.MetallWater);
        if (item != null && item.GetNum() > 0)
        {
            var oldVal = this.curAddMat;
            labMat.Play(oldVal, item.GetNum());
            this.curAddMat = oldVal + item.GetNum();
        }
        item = rewardInfo.GetItem(KnapsackType.MetallFire);
        if (item != null && item.GetNum() > 0)
        {
            var oldVal = this.curAddMat;
            labMat.Play(oldVal, item.GetNum());
            this.curAddMat = oldVal + item.GetNum();
        }
        item = rewardInfo.GetItem(KnapsackType.MetallSoil);
        if (item != null && item.GetNum() > 0)
        {
            var oldVal = this.curAddMat;
            labMat.Play(oldVal, item.GetNum());
            this.curAddMat = oldVal + item.GetNum();
        }
        // The material total is pushed to MazeManager once, after all four types are added.
        MazeManager.Instance.totalMat = curAddMat;
    }

    /// <summary>
    /// After dt seconds, shows the result panel with the reward (none when null) and marks the run
    /// passed and over, which stops Update.
    /// </summary>
    private IEnumerator DelayPop(MiniJson.JsonValue reward, float dt)
    {
        yield return new WaitForSeconds(dt);
        tipPanel.SetReward(reward);
        MazeManager.Instance.IsPass = true;
        MazeManager.Instance.IsGameOver = true;
    }
}
