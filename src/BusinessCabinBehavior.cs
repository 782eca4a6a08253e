/*
 * Runs a business cabin on the ship: it shows a coin tip over the cabin when coins can be
 * collected, and it answers taps by collecting coins, opening the cabin panel, or stealing from a
 * friend's cabin. CheckCollectingAvailable is the single test that Init, Update and SelectImpl all
 * rely on. In the player's own ship, a tap sends a collect command; the reply resets the business
 * start time, and the cabin then waits again before coins are available. In friend peep mode, a
 * tap sends a steal command instead, and its reply clears the cabin's steal flag before a delayed
 * tip shows the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJson;

public class BusinessCabinBehavior : WorkingCabinBehavior
{
    private static string COIN_TIP_PATH = "NewCabin/Tips/CoinTip";
    const string tipObjPath = "NewCabin/Tips/Tip";
    private GameObject tipCoin_;

    public override void Init(CabinInfo info)
    {
        base.Init(info);
        // The tip is built only after base.Init, because CheckCollectingAvailable reads
        // cabinInfo_, which base.Init sets through SetInformationSource.
        tipCoin_ = HTUtility.BuildPrefab(tipObjPath, this.transform);
        if (CheckCollectingAvailable())
        {
			tipCoin_.SetActive(true);
        }
        else
        {
            tipCoin_.SetActive(false);
        }
    }

    /// <summary>
    /// The checks run in a fixed order. Peep mode decides alone: non-friends are refused when
    /// FriendOnlyStealAvailable is positive, and otherwise the steal flag decides. Next, an active
    /// guide may force the answer. Only after that does elapsed time matter.
    /// </summary>
    bool CheckCollectingAvailable()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
        {            
            // When FriendOnlyStealAvailable is above zero, only friends may steal.
            if (!FriendManager.GetInstance().IsFriend() &&
                (GlobalConfigManager.FriendOnlyStealAvailable > 0))
            {
                return false;
            }
            if (cabinInfo_.IsSteal())
            {
                return true;
            }
            return false;
        }
        else if (GuideManager.GetInstance().IsWorking())
        {
            if (GuideManager.GetInstance().IsSelectCabinAction())
            {
                return false;
            }
            if (GuideManager.GetInstance().IsCollectCoinAction())
            {
                return true;
            }
        }

        if (cabinInfo_ == null)
        {
            Debug.LogError("cabin info is ");
            return false;
        }

        // For example, a current time of 1000 and a start time of 300 gives 700. That is over 600,
        // so coins are collectable.
        long time = GameManager.GetInstance().GetCurrentTime() - cabinInfo_.GetBusinessStartTime();
        if (time > 600f)
        {
            return true;
        }
        return false;
    }

    protected override void SelectImpl()
    {
        if (FriendManager.GetInstance().IsFriendPeepMode())
        {
            if (CheckCollectingAvailable())
            {
                FriendSelectImpl();
            }
        }
        else
        {
            // When coins are collectable but the purse is full, the warning is shown and the next
            // check fails. The code therefore also falls into the else branch and opens the panel.
            if (CheckCollectingAvailable() && PlayerInfo.GetInstance().IsCoinFull())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_coin_full_notify"));
			}
						if (CheckCollectingAvailable() && !PlayerInfo.GetInstance().IsCoinFull())
            {
                if (GuideManager.GetInstance().IsWorking())
                {
                    // While a guide runs, only the animation plays with the guide's fixed amount.
                    // No collect command is sent, so the start time is not reset.
                    MoneyAnimation(GuideManager.ASSIST_COLLECT_COIN);
                }
                else
                {
                    CollectCoin();
                }
            }
            else
            {
                AudioManager.GetInstance().PlaySound(AudioManager.SoundType.PageSailor);
                GameObject panel = BusinessCabinController.Create(this).gameObject;
                // The panel is pushed onto the navigator only during a guide.
                if (GuideManager.GetInstance().IsWorking())
                {
                    NavigatorManager.GetInstance().PushUI(panel);
                }
            }
        }
    }

    /// <summary>
    /// The steal request names this cabin's index and the friend's social id. FetchTributeSuccess
    /// handles the reply.
    /// </summary>
    void FriendSelectImpl()
    {
        SocketNetCommand cmd = new SocketNetCommand(22905,
            new SystemDelegate.NetDelegate(FetchTributeSuccess));
        cmd.AddField("cabinIndex", cabinInfo_.GetIndex());
        cmd.AddField("fGpId", FriendManager.GetInstance().GetFriendSocialId());
        SocketManager.GetInstance().Send(cmd);
    }

    void FetchTributeSuccess(JsonValue json)
    {
        // The flag is cleared at once, so the next Update hides the tip without waiting for the
        // coroutine.
        cabinInfo_.SetSteal(false);
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.CollectCoin);
        GameObject animObj = CabinFactory.GetInstance().GetMakeMoney();
        HTUtility.BuildPrefab(animObj, transform);
        StartCoroutine(GetStealCoinTip(json));
    }

    private IEnumerator GetStealCoinTip(JsonValue collectJson)
    {
        // The wait lets the money effect play before the text tip appears.
        yield return new WaitForSeconds(0.5f);
        // A null addCoin means nothing was stolen. In that case no currency is processed.
        if (collectJson.Get("addCoin").IsNull())
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(
            LanguageFriendSocialKey.friend_social_no_coin_stolen_tip.ToString()));
        }
        else
        {
            NetUtility.ProcessCurrency(collectJson);
            var stealCoin = collectJson.Get("addCoin").GetInt();
            string stealCoinStr = LanguageManager.GetInstance().GetText(
                LanguageFriendSocialKey.friend_social_steal_coin_tip.ToString());
            stealCoinStr = string.Format(stealCoinStr, stealCoin.ToString());
            WeakTipController.Create(stealCoinStr);
        }
    }

    /// <summary>
    /// Visibility and colour are recomputed every frame from CheckCollectingAvailable. The tint
    /// marks a full coin purse, but only outside peep mode.
    /// </summary>
    void Update()
    {
        if (CheckCollectingAvailable())
        {
			tipCoin_.SetActive(true);
			if(PlayerInfo.GetInstance().IsCoinFull() && !FriendManager.GetInstance().IsFriendPeepMode())
            {
				tipCoin_.renderer.material.SetColor("_Color", new Color(0.7019608f, 0.08235294f, 0.08235294f));
			}
			else
			{
				tipCoin_.renderer.material.SetColor("_Color", new Color(1f, 1f, 1f));
			}
        }
        else
        {
            tipCoin_.SetActive(false);
        }
    }

    void Start()
    {

    }

	#region Getter & Setter
    /// <summary>
    /// InitName is reached from base.Init through SetInformationSource, before tipCoin_ exists. The
    /// prop label is built only for Chinese, and it uses the first bonus, so GetBonuses must hold
    /// at least one entry.
    /// </summary>
    public override void InitName()
    {
        SetName(GetInformationSource().GetNameText(),
                cabinInfo_.GetLevel().ToString(),
                ColorsFactory.GetInstance().businessColor);
        if (LanguageManager.GetInstance().IsChinese())
        {
            GameObject preCabinProp = HTUtility.BuildPrefab(CabinFactory.GetInstance().GetPreCabinProp(), this.transform);
            ObjectContainer obj = preCabinProp.GetComponent<ObjectContainer>();
            BattlePropInfo info = cabinInfo_.GetBonuses()[0];
            string battlePropName = LanguageManager.GetInstance().GetText(GlobalConfig.GetBattlePropLocalShortName(info.GetPropType()));
            NGUIUtility.SetLabelText(battlePropName, obj.gameObjs[0].transform);
            Color propColor = CabinFactory.GetInstance().GetPorpColor(info.GetPropType());
            NGUIUtility.SetWidgetColor(propColor, obj.gameObjs[0].transform);
        }
    }
	#endregion

	/// <summary>
	/// The reply goes to OnCollectCoin.
	/// </summary>
	public void CollectCoin()
	{
		Debug.Log("collect coin ");
		SocketNetCommand cmd = new SocketNetCommand(21106, new SystemDelegate.NetDelegate(OnCollectCoin));
		cmd.AddField("index", cabinInfo_.GetIndex());
		SocketManager.GetInstance().Send(cmd);
	}

    void OnCollectCoin(JsonValue collectJson)
    {
        int coin = collectJson.Get("addCoin").GetInt();
        NetUtility.ProcessCurrency(collectJson);
        // Resetting the start time to now restarts the wait that CheckCollectingAvailable
        // measures.
        cabinInfo_.SetBusinessStartTime((int)GameManager.GetInstance().GetCurrentTime());
        MoneyAnimation(coin);
    }

    /// <summary>
    /// This is only visual and sound: a floating tip showing the amount, plus the make-money
    /// effect.
    /// </summary>
    private void MoneyAnimation(int coin)
    {
        AudioManager.GetInstance().PlaySound(AudioManager.SoundType.CollectCoin);
        TipController.Create(COIN_TIP_PATH, gameObject, new Vector3(0, 0, 0), coin.ToString(), 0);
        GameObject animObj = CabinFactory.GetInstance().GetMakeMoney();
        HTUtility.BuildPrefab(animObj, transform);
    }
}
