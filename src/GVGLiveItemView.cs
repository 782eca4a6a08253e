/*
 * Renders one side of a live guild-battle entry from its JSON. Refresh picks the "attack" or
 * "defend" sub-object, formats the name line, and toggles the bet and reward widgets from the
 * isOver, hasBet, betWin, isWin and hasGetReward flags. Every widget is hidden first, so the same
 * item can be refreshed with new data. Reward widgets can appear only for finished battles whose
 * session equals GVGManager's current session.
 */
using MiniJson;
using UnityEngine;

public class GVGLiveItemView : MonoBehaviour
{
	public UILabel nameLabel;

	public UISprite iconBg;

	public UISprite iconWin;

	public GameObject rewardObj;

	public UILabel reward1Label;

	public UISprite reward1Icon;

	public UILabel reward2Label;

	public UISprite reward2Icon;

	public LanguageGVGTextPair betTxt;

	public LanguageGVGTextPair notBetTxt;

	public LanguageGVGTextPair hasBetTxt;

	public LanguageGVGTextPair rewardTxt;

	public LanguageGVGTextPair hasGetTxt;

    public LanguageGVGTextPair hasBetFailedTxt;

	public GameObject betBtnObj;

	public GameObject notBetBtnObj;

	public GameObject hasBetBtnObj;

	public GameObject rewarBtnObj;

	public GameObject hasGetBtnObj;

    private int session_;

	/// <summary>
	/// These formats use NGUI color tags, where "[-]" ends the last color. An areaName of "S3" and
	/// a name of "Team" give "S3•Team". LOSE_FORMAT grays only the "Lose•" prefix, while WIN_FORMAT
	/// colors the whole line.
	/// </summary>
	private static string NORMAL_FORMAT = "{0}•{1}";
	private static string LOSE_FORMAT = "[686868]Lose•[-]{0}•{1}";
	private static string WIN_FORMAT = "[e98e3a]Win•{0}•{1}[-]";

	/// <summary>
	/// Refreshes the localized texts and hides every button and reward object, so nothing shows
	/// before the first Refresh.
	/// </summary>
	public virtual void Awake ()
	{
		betTxt.Refresh ();
		notBetTxt.Refresh ();
		hasBetTxt.Refresh ();
		rewardTxt.Refresh ();
		hasGetTxt.Refresh ();
        hasBetFailedTxt.Refresh ();
		rewardObj.SetActive (false);
		betBtnObj.SetActive (false);
		hasBetBtnObj.SetActive (false);
		rewarBtnObj.SetActive (false);
		hasGetBtnObj.SetActive (false);
		notBetBtnObj.SetActive (false);
	}

	public virtual void Refresh (JsonValue jsonData, string type)
	{
        // Kept so the finished-battle branch can compare it with GVGManager's current session.
        session_ = jsonData.Get("session").GetInt();
		betTxt.Refresh ();
		notBetTxt.Refresh ();
		hasBetTxt.Refresh ();
		rewardTxt.Refresh ();
		hasGetTxt.Refresh ();
        hasBetFailedTxt.Refresh ();
		rewardObj.SetActive (false);
		betBtnObj.SetActive (false);
		hasBetBtnObj.SetActive (false);
		rewarBtnObj.SetActive (false);
		hasGetBtnObj.SetActive (false);
        hasBetFailedTxt.Refresh ();
        hasBetFailedTxt.Active (false);
		notBetBtnObj.SetActive (false);
		bool isOver = false;
		isOver = jsonData.Get ("isOver").GetBoolean ();
		bool hasBet = false;
		hasBet = jsonData.Get ("hasBet").GetBoolean ();
		JsonValue pos;
		// Any type other than "attack" reads the defending side.
		if (type == "attack") {
			pos = jsonData.Get ("attack");
		} else {
			pos = jsonData.Get ("defend");
		}
        // isWin is an integer field, and any positive value counts as a win.
        bool isWin = pos.Get("isWin").GetInt() > 0 ? true : false;
		if (!isOver) {
			nameLabel.text = string.Format (NORMAL_FORMAT, pos.Get ("areaName").GetString (), pos.Get ("name").GetString ());
			// While the battle runs, the bet button stays hidden in both branches. Only the marker
			// for a placed bet can show, and only on the side whose betWin is true;
			// GVGManager.ChangeBetLiveJson sets that flag on the side that was picked.
			if (!hasBet) {
				betBtnObj.SetActive (false);
				hasBetBtnObj.SetActive (false);
			} else {
				betBtnObj.SetActive (false);
				bool betWin = false;
				betWin = pos.Get ("betWin").GetBoolean ();
				if (betWin) {
					hasBetBtnObj.SetActive (true);
				} else {
					hasBetBtnObj.SetActive (false);
				}
			}
			rewarBtnObj.SetActive (false);
			hasGetBtnObj.SetActive (false);
			rewardObj.SetActive (false);
		} else {
			bool betWin = false;
			betWin = pos.Get ("betWin").GetBoolean ();
			if (isWin) {
				nameLabel.text = string.Format (WIN_FORMAT, pos.Get ("areaName").GetString (), pos.Get ("name").GetString ());
				iconBg.spriteName = "player_win_bg";
			} else {
				nameLabel.text = string.Format (LOSE_FORMAT, pos.Get ("areaName").GetString (), pos.Get ("name").GetString ());
				iconBg.spriteName = "player_lose_bg";
			}
            notBetBtnObj.SetActive(false);
            betBtnObj.SetActive(false);
            hasBetBtnObj.SetActive(false);
            // Past sessions show only the name line and background, with no bet-failure text and
            // no reward.
            if (session_ == GVGManager.GetInstance().GetCurrentSession())
            {
                // There are three cases. With no bet, nothing more is shown. A bet on this side
                // that lost shows the failure text. A bet on this side that won, or this side's
                // entry when the bet was on the other side, goes on to the reward.
                if (hasBet)
                {
                    if (betWin)
                    {
                        if(!isWin)
                        {
                            hasBetFailedTxt.Active(true);
                            return;
                        }
                    }
                    else
                    {
                        hasBetFailedTxt.Active(false);
                    }
                }
                else
                {
                    hasBetFailedTxt.Active(false);
                    return;
                }
                // A missing or null rewardInfo leaves the reward widgets hidden from the reset
                // above.
                if (pos.Get("rewardInfo") == null || pos.Get("rewardInfo").IsNull())
                {
                    return;
                }
                RewardInfo reward = new RewardInfo();
                reward.Init(pos);
                if (reward.HasExtraItems())
                {
                    rewardObj.SetActive(true);
                    int index = 0;
                    // Only two reward widgets exist, so items after the second are counted but not
                    // shown. Amounts pass through CurrencyUtility.CutDownNum before display.
                    foreach (KnapsackItem k in reward.GetItems())
                    {
                        if (index == 0)
                        {
                            reward1Label.text = CurrencyUtility.CutDownNum(k.GetNum()).ToString();
                            string iconRes = KnapsackManager.GetInstance().GetIcon(k.GetItemType());
                            NGUIUtility.SetSprite(iconRes, reward1Icon.transform, true);
                        }
                        if (index == 1)
                        {
                            reward2Label.text = CurrencyUtility.CutDownNum(k.GetNum()).ToString();
                            string iconRes = KnapsackManager.GetInstance().GetIcon(k.GetItemType());
                            NGUIUtility.SetSprite(iconRes, reward2Icon.transform, true);
                        }
                        index++;
                    }
                }
                bool hasGetReward = false;
                hasGetReward = pos.Get("hasGetReward").GetBoolean();
                // Exactly one of the claim button and the claimed marker is shown.
                if (hasGetReward)
                {
                    rewarBtnObj.SetActive(false);
                    hasGetBtnObj.SetActive(true);
                }
                else
                {
                    rewarBtnObj.SetActive(true);
                    hasGetBtnObj.SetActive(false);
                }
            }
		}
	}
}
