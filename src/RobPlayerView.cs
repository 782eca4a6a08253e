/*
 * Shows a RobPlayerInfo on screen by extending AbilityView with guild-prefixed names, rank and
 * pillage coin labels, and bonus markers. SetIsMine and SetIsRob must be called before
 * RefreshContent, because it reads both flags to choose how the name and rank appear.
 */
using UnityEngine;

[System.Serializable]
public class RobPlayerView : AbilityView
{
    public Transform rankLabelTrans;
    public Transform rankTrans;
    public Transform robCoinLabelTrans;
    public Transform robCoinCountTrans;
	public GameObject[] upSprites;
	protected bool isMine_;
	protected bool isRob_;
    protected RobPlayerInfo robPlayerInfo_;

    public RobPlayerView()
    {

    }

    /// <summary>
    /// Uses a rate of 1, which leaves the bonus markers hidden.
    /// </summary>
    public virtual void RefreshContent(RobPlayerInfo robPlayerInfo)
    {
        RefreshContent(robPlayerInfo, 1f);
    }

    /// <summary>
    /// Keeps the info, lets the base view draw the common fields, then overrides the name and fills
    /// the pillage-specific labels.
    /// </summary>
    public virtual void RefreshContent(RobPlayerInfo robPlayerInfo, float addRate)
    {
        this.robPlayerInfo_ = robPlayerInfo;
		base.RefreshContent(robPlayerInfo, addRate);

		//show guild info
		if (isMine_ && SocietyManager.GetInstance().IsJoinSociety()&&isRob_)
		{
			// For the player's own card, the guild name comes from SocietyManager rather than from
			// the info object; other players use their info's society.
			string name = string.Format(LanguageManager.GetInstance().GetText("dialog_society_format"),SocietyManager.GetInstance().GetSocietyInfo().GetSocietyName(), robPlayerInfo.GetUserName());
			CSNameIconHelper helper = new CSNameIconHelper();
			helper.SetName(name, robPlayerInfo.GetStar() ,nameTrans,false);
		}
		//show guild name
		if (!isMine_ && robPlayerInfo.GetSociety()!=null && isRob_)
		{
			string name = string.Format(LanguageManager.GetInstance().GetText("dialog_society_format"),robPlayerInfo.GetSociety().GetSocietyName(), robPlayerInfo.GetUserName());
			CSNameIconHelper helper = new CSNameIconHelper();
			helper.SetName(name, robPlayerInfo.GetStar() ,nameTrans,false);
		}

        if (rankLabelTrans != null)
        {
            NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText("rob_rank_name"), rankLabelTrans);
            string rank = robPlayerInfo.GetRank().ToString();
            // Other players above RobRankLimitCount show the limit with a plus sign. For example,
            // with a limit of 100, rank 150 shows "100+", while the player's own rank is always
            // exact.
            if (!isMine_ && robPlayerInfo.GetRank() > GlobalConfigManager.RobRankLimitCount)
            {
                rank = GlobalConfigManager.RobRankLimitCount + "+";
                
            }
            NGUIUtility.SetLabelText(rank, rankTrans);
        }
        if (robCoinLabelTrans != null)
        {
            NGUIUtility.SetLabelText(string.Format(LABEL_FORMAT,LanguageManager.GetInstance().GetText("rank_list_rob_point_name")), robCoinLabelTrans);
            NGUIUtility.SetLabelText(GlobalConfig.CalRobCoin(robPlayerInfo.GetRobCoin()).ToString(), robCoinCountTrans);


        }
		if (upSprites!=null)
		{
			// Markers appear only for a rate strictly above 1; a rate of exactly 1 hides them.
			if (addRate>1.0f)
			{
				foreach(GameObject obj in upSprites)
				{
					obj.SetActive(true);
				}
			
			}
			else 
			{
				foreach(GameObject obj in upSprites)
				{
					obj.SetActive(false);
				}
			}
		}
    }

	public void SetIsMine(bool isMine)
	{
		isMine_ = isMine;
	}

	public void SetIsRob(bool isRob)
	{
		isRob_ = isRob;
	}
}
