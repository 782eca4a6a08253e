/*
 * Shows the maze result screen. SetReward stores the reward JSON and activates the object.
 * OnEnable, which runs when the object becomes active, clears the saved doc, plays the win or lose
 * sound and title, and shows the sailor, elapsed time and totals. It then fills up to three reward
 * rows and the item slots. curIndex is a cursor shared by OnEnable, AddLabel and AddRewardSlot.
 * The return button resets MazeManager's current IDs and totals before going back to the ship
 * scene.
 */
using MiniJson;
using UnityEngine;

public class UIMazeResultPanel : MonoBehaviour
{
    private const string LABEL_NAME  = "Label";
    private const string VALUE_NAME  = "Value";
    private const string LABEL_FORMAT = "{0}:";
    private const int MAX_LABEL = 3;
    private const int MAX_SLOT = 6;

    public GameObject btnReturn;
    public GameObject statusBg;
    public GameObject[] tagArray;
    public GameObject[] iconArray;
    public JsonValue jReward;


    public UILabel titleName;
    public UILabel labResultTime;
    public UILabel labMoney;
    public UILabel labExp;
    public UILabel labSailorName;
    public UILabel labLv;
    public UILabel labReturn;
    public UILabel tagTotalTime;
    public UILabel tagTotalGet;

    public UISprite tag1;
    public UISprite tag2;
    public UISprite sun;
    public UISprite icon;
    private static UIEventListener.VoidDelegate ls;

    private int curIndex = -1;

	public void SetReward(JsonValue reward)
	{
		jReward = reward;
        // jReward is assigned before activation because OnEnable reads it. OnEnable runs only if
        // the object was inactive.
        gameObject.SetActive(true);
	}

    void Awake()
    {
        UIEventListener.Get(btnReturn).onClick = (sender) =>
        {
            // Resetting to -1 and 0 here means the next maze panel session starts without a
            // carried-over maze, sailor or totals.
            MazeManager.Instance.CurSailorID = -1;
            MazeManager.Instance.CurMazeID = -1;
            MazeManager.Instance.totalCoin = 0;
            MazeManager.Instance.totalExp = 0;
            MazeManager.Instance.totalMat = 0;
            GameManager.GetInstance().SceneToShipOutSide();
        };
        labReturn.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.basic_return.ToString());
        tagTotalTime.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_total_time_tag.ToString());
        tagTotalGet.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_total_get_tag.ToString());
    }

    void OnEnable()
    {
        // Clears the saved maze doc that UIMazePanel reads to resume a run.
        MazeManager.Instance.Doc.Empty();
        if (MazeManager.Instance.IsPass)
        {
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Win);
            statusBg.SetActive(true);
            titleName.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_success_title_tag.ToString());
        }
        else
        {
            AudioManager.GetInstance().PlaySound(AudioManager.SoundType.Lose);
            statusBg.SetActive(false);
            titleName.text = LanguageManager.GetInstance().GetText(LanguageMazeKey.maze_fail_title_tag.ToString());
        }
        long sailorID = MazeManager.Instance.CurSailorID;
        // CurSailorID was set by the maze panel's icon selection, and only the return button
        // resets it.
        SailorInfo sailor = MazeManager.Instance.Sailors[sailorID];
        labSailorName.text = sailor.GetLocalName();
        NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[sailor.GetStar()], labSailorName.gameObject.transform);
        labLv.text = sailor.GetLevel().ToString();
        labResultTime.text = MazeManager.Instance.TimeToString(MazeManager.Instance.tickTime);
        icon.spriteName = sailor.GetIconImage();
        labMoney.text = MazeManager.Instance.totalCoin.ToString();
        labExp.text = MazeManager.Instance.totalExp.ToString();
        // Without reward JSON, only the header stats above are shown.
        if (null == jReward)
        {
            return;
        }
        RewardInfo reward = new RewardInfo();
        reward.Init(jReward);
        if (reward == null)
        {
            return;
        }

        // Each positive amount takes the next row. For example, coin 50 and exp 20 fill rows 0 and
        // 1, and zero amounts take no row.
        int index = -1;

        if (reward.GetCoin() > 0)
        {
            curIndex = ++index;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_coin"), reward.GetCoin(), ColorsFactory.GetInstance().warPrizeColorCoin);
        }

        if (reward.GetRepute() > 0)
        {
            curIndex = ++index;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_repute"), reward.GetRepute(), ColorsFactory.GetInstance().warPrizeColorRepute);
        }

        if (reward.GetFame() > 0)
        {
            curIndex = ++index;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_fame"), reward.GetFame(), ColorsFactory.GetInstance().warPrizeColorFame);
        }

          // Fame spent uses its own "reduce" label but the same fame color.
          if (reward.GetCostFame() > 0)
        {
            curIndex = ++index;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_reduce_fame"), reward.GetCostFame(), ColorsFactory.GetInstance().warPrizeColorFame);
        }
        
        if (reward.GetExp() > 0)
        {
            curIndex = ++index;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_exp"), reward.GetExp(), ColorsFactory.GetInstance().warPrizeColorExp);
        }

        // addSailorExp is read straight from the raw JSON and shown with the same label as player
        // exp.
        if (jReward.Get("addSailorExp").GetInt() > 0)
        {
            curIndex = ++index;
            AddLabel(LanguageManager.GetInstance().GetText("dialog_label_get_exp"), jReward.Get("addSailorExp").GetInt(), ColorsFactory.GetInstance().warPrizeColorExp);
        }
 

        // Resets the cursor for item slots; AddRewardSlot increments before use, so the first item
        // goes to iconArray[0].
        curIndex = -1;
        if (reward.HasExtraItems())
        {
            foreach (KnapsackItem k in reward.GetItems())
            {
                AddRewardSlot(k);
            }
        }
    }

    private void AddLabel(string tag, int num, Color color)
    {
        if (tagArray == null || tagArray.Length == 0)
        {
            return;
        }
        // Rows past the label limit are logged and dropped. For example, a fourth positive amount
        // arrives with curIndex 3.
        if (curIndex >= MAX_LABEL)
        {
            Debug.Log("[UIMazeResultPanel] out of range label slot");
            return;
        }
        // Each tag object needs children named "Label" and "Value".
        Transform labelTrans = tagArray[curIndex].transform.FindChild(LABEL_NAME);
        Transform valueTrans = tagArray[curIndex].transform.FindChild(VALUE_NAME);
        NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT, tag), labelTrans);
        NGUIUtility.SetLabelText(num.ToString(), valueTrans);
        NGUIUtility.SetLabelColor(color, valueTrans);
    }

    private void AddRewardSlot(KnapsackItem k)
    {
        // Once curIndex reaches MAX_SLOT, further items are logged and skipped.
        if (curIndex >= MAX_SLOT)
        {
            Debug.Log("[UIMazeResultPanel] out of range slot");
            return;
        }
        ++curIndex;
        // Building the item view inside the slot object is left to GUIHelpManager.
        GUIHelpManager.GetInstance().CreateKnapsackInfoItem(k, iconArray[curIndex]);
    }
}
