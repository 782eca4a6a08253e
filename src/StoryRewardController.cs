/*
 * Builds one reward icon from a KnapsackItem. Each factory instantiates the StoryRewardItem
 * prefab, or a given one, and calls Init. Init hides all four icon transforms, then re-enables
 * only the ones that match the item's kind, and formats or hides the count label. After that,
 * OnRewardDetail shows a tooltip, SetGray swaps sprites to gray atlases, SetNumActive forces the
 * count visible, and End detaches and destroys the icon.
 */
using UnityEngine;

/// <summary>
/// reward icon header
/// </summary>
public class StoryRewardController : MonoBehaviour 
{
	/// <summary>
	/// path of gui resources
	/// </summary>
	private const string GUI_PATH = "GUI/Transcript/StoryRewardItem";
	private const string SAILOR_TOKEN_SPRITE = "sailor_token_frame";
	private const string ICON_FRAME_SPRITE = "frame_2";
	
	/// <summary>
	/// gui components
	/// </summary>
	public UISprite bgSprite;
	public Transform itemIconTrans;
	public Transform numTrans;
	public Transform sailorTokenIconTrans;
	public Transform armamentIconTrans;
	public Transform sailorIconTrans;
	public UISprite sptRecipeBg;
	public UISprite sptRecipeBg2;
	/// <summary>
	/// knapsack item
	/// </summary>
	private KnapsackItem item_;	
	
	/// <summary>
	/// onstance of StoryRewardController
	/// </summary>
	/// <param name="item">
	/// A <see cref="KnapsackItem"/>
	/// </param>
	/// <returns>
	/// A <see cref="StoryRewardController"/>
	/// </returns>
	public static StoryRewardController Create(KnapsackItem item)
	{	
		return CreateByPrefab((GameObject)Resources.Load(GUI_PATH), item);
	}

	/// <summary>
	/// Static, so a value set by one CreateForBudo call is shared by every instance created
	/// afterwards.
	/// </summary>
	private static bool isBodu_ = false;
	
	public static StoryRewardController CreateForBudo(KnapsackItem item)
	{
		GameObject prefabObject = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		
		StoryRewardController src = prefabObject.GetComponent<StoryRewardController>();
		
		// The prefab's count label is turned off before Init runs; Init can still write to it when
		// the count is positive.
		src.numTrans.gameObject.SetActive (false);
		
		isBodu_ = true;
		src.Init(item);
		
		return src;
	}

	/// <summary>
	/// create reward item from the given prefab
	/// </summary>
	/// <param name="preObj">
	/// A <see cref="GameObject"/>
	/// </param>
	/// <param name="item">
	/// A <see cref="KnapsackItem"/>
	/// </param>
	/// <returns>
	/// A <see cref="StoryRewardController"/>
	/// </returns>
	public static StoryRewardController CreateByPrefab(GameObject preObj, KnapsackItem item)
	{
		GameObject prefabObject = (GameObject)Instantiate(preObj);
		
		StoryRewardController src = prefabObject.GetComponent<StoryRewardController>();
		
		src.Init(item);
		
		return src;
	}
	
	public static StoryRewardController CreateWithNum(KnapsackItem item, Transform numTrans)
	{
		GameObject prefabObject = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		
		StoryRewardController src = prefabObject.GetComponent<StoryRewardController>();
		
		// The prefab's own label is hidden and replaced by the caller's transform, so Init writes
		// the count into the caller's label, or hides it when the count is zero or less.
		src.numTrans.gameObject.SetActive (false);
		src.numTrans = numTrans;
		src.numTrans.gameObject.SetActive (true);
		
		src.Init(item);
		
		return src;
	}
	
	public void Start () 
	{
	}
	
	/// <summary>
	/// init
	/// </summary>
	/// <param name="item">
	/// A <see cref="KnapsackItem"/>
	/// </param>
	public void Init(KnapsackItem item)
	{
		item_ = item;
		// All icon holders start hidden so that a reused prefab never shows a stale icon; each
		// branch below re-enables only what its item kind needs.
		NGUITools.SetActive(itemIconTrans.gameObject, false);
		NGUITools.SetActive(sailorTokenIconTrans.gameObject, false);
		NGUITools.SetActive(sailorIconTrans.gameObject, false);
		NGUITools.SetActive(armamentIconTrans.gameObject, false);

		KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);

		string name = helper.GetName();
		string iconName = helper.GetIcon();
		SailorInfo sailor = null;

		if (item.GetData() != null && item.GetData() != string.Empty)
		{
			sailor = helper.GetSailor();
		}
		string rewardIcon = helper.GetRewardIcon();
		// Branch order matters: an item is tested as a sailor token first, then as a super sailor,
		// then as an armament step book; anything else falls back to a plain item icon.
		if (helper.IsSailorToken())
		{
			NGUITools.SetActive(itemIconTrans.gameObject, true);
			NGUIUtility.SetSprite(SAILOR_TOKEN_SPRITE, itemIconTrans, true);
			NGUITools.SetActive(sailorTokenIconTrans.gameObject, true);
			NGUIUtility.SetSprite(rewardIcon, sailorTokenIconTrans);
		}
		else if(helper.IsSuperSailor()){
			NGUITools.SetActive(sailorIconTrans.gameObject, true);
			NGUIUtility.SetSprite(rewardIcon, sailorIconTrans);
		}
		else if (helper.IsArmamentStepBook())
		{
			NGUITools.SetActive(itemIconTrans.gameObject, true);
			NGUIUtility.SetSprite(ICON_FRAME_SPRITE, itemIconTrans, true);
			NGUITools.SetActive(armamentIconTrans.gameObject, true);
			NGUIUtility.SetSprite(rewardIcon, armamentIconTrans);
		}
		else
		{
			NGUITools.SetActive(itemIconTrans.gameObject, true);
			NGUIUtility.SetSprite(rewardIcon, itemIconTrans, true);
		}

		int num = item_.GetNum();

		//对配方使用，隐藏多余的UI控件（配方卡片共用装备书的表情数据集，此处配方返回的是服务器的装备书数据数量，并不代表所需配方数量）
		if(helper.IsRecipe())
		{
			sptRecipeBg.gameObject.SetActive(true);
			sptRecipeBg2.gameObject.SetActive(true);
			sailorIconTrans.parent.localScale = new Vector3(0.8f,0.8f,1);
			// Setting -1 forces the count label to be hidden in the block below.
			num = -1;
			if(helper.IsArmamentStepBook()){
				bgSprite.gameObject.SetActive(false);
			}
		}


		// numTrans may be null, for example when CreateWithNum was given no label, so every count
		// update is skipped.
		if (numTrans != null)
		{
			if (num <= 0)
			{
				NGUITools.SetActive(numTrans.gameObject, false);
			} 
			else if (item_.GetItemType() == KnapsackType.Coin)
			{		
				NGUIUtility.SetLabelText(CurrencyUtility.CutDownNum(num), numTrans);	
			}
			else if (item_.IsRatioValue())
			{						
				// A ratio item's count scales with player level. For example, 50 at level 30 shows
				// "1500", while 400 at level 30 reaches 12000 and is shortened with CutDownNum.
				int playerLvl =  PlayerInfo.GetInstance().GetLevel();
				int num2 = num * playerLvl;
				if (num2 >= 10000)
				{
					NGUIUtility.SetLabelText(CurrencyUtility.CutDownNum(num2).ToString(), numTrans);	
				}
				else
				{
					NGUIUtility.SetLabelText(num2.ToString(), numTrans);	
				}						
		
			}
			else if (item_.GetItemType() == KnapsackType.ActivityMoney)
			{
				// Integer division drops the last digit, so a stored 125 displays as "12%".
				NGUIUtility.SetLabelText(item_.GetNum()/10 + @"%", numTrans);	
			}
			else
			{
				NGUIUtility.SetLabelText(CurrencyUtility.CutDownNum(num), numTrans);
			}
		}  
	}
	
	/// <summary>
	/// end this controller
	/// </summary>
	public void End()
	{
		// Unity's Destroy takes effect only after the current frame, so detaching first removes
		// the icon from its parent's children right away.
		transform.parent = null;		
		Destroy(gameObject);	
	}
	
	/// <summary>
	/// show detail when mouse hover
	/// </summary>
	/// <param name="target">
	/// A <see cref="GameObject"/>
	/// </param>
	public void OnRewardDetail(GameObject target)
	{
		KnapsackItemHelper helper = KnapsackItemHelper.Create(item_);
		string detail = helper.GetDesc();
		// The default tooltip is the helper description wrapped at 14 characters; sailor, token
		// and boss kinds replace both the text and the width.
		int wordLen = 14;
		switch (item_.GetItemType())
		{
			// sailor
			case KnapsackType.Sailor:
			{
				detail = LanguageManager.GetInstance().GetText("light_tip_reward_sailors_detail");
				wordLen = 14;
				break;	
			}
			// sailor token
			case KnapsackType.Sailor4Token:
			case KnapsackType.Sailor5Token:	
			case KnapsackType.SailorToken:
			{
				detail = string.Format(
										LanguageManager.GetInstance().GetText("light_tip_reward_token_detail"), 
										helper.GetName()
									   );
				wordLen = 18;				
				break;	
			}
			
			// sailor boss
			case KnapsackType.SuperSailor:
			{
				detail = string.Format(
										LanguageManager.GetInstance().GetText("light_tip_reward_boss_detail"), 
										helper.GetName()
									   );
				wordLen = 16;
				break;
			}
		}

		if (item_.IsRatioValue())
		{
			// Ratio and activity-money texts are format strings whose {0} receives the count.
			// Activity money uses the same divide-by-ten value as its label, so 125 becomes 12.
			detail = string.Format(detail, item_.GetNum());
		}
		if (item_.GetItemType() == KnapsackType.ActivityMoney)
		{
			detail = string.Format(detail, item_.GetNum()/10);
		}
				
		LightTipController.Create(detail, wordLen, target.transform.position);
	}
	
	/// <summary>
	/// change mc to be gray
	/// </summary>
	public void SetGray()
	{
		foreach (UISprite sprite in gameObject.GetComponentsInChildren<UISprite>())
		{
			// Sprites that cannot be resolved in their current atlas are skipped; no gray atlas is
			// looked up for them.
			if(sprite.GetAtlasSprite() == null)
			{	
				continue;
			}
			UIAtlas oldAtlas = sprite.atlas;
			// The gray atlas path is built from the current atlas name. For example, an atlas
			// named "ItemAtlas" leads to loading "Atlas/ItemGrayAtlas".
			string oldAtlasName = "Atlas/" + oldAtlas.name.Replace("Atlas", "GrayAtlas");
			sprite.atlas = Resources.Load(oldAtlasName, typeof(UIAtlas)) as UIAtlas;
			// If the loaded atlas cannot resolve this sprite, the original atlas is restored so
			// the sprite stays visible in color.
			if (sprite.GetAtlasSprite() == null)
			{
				sprite.atlas = oldAtlas;
				sprite.GetAtlasSprite();
			}

		}
	}
	
	/// <summary>
	/// set num
	/// </summary>
	public void SetNumActive()
	{
		// Counts above zero keep the text Init wrote; only empty counts are overwritten with "0".
		NGUITools.SetActive(numTrans.gameObject, true);
		if (item_.GetNum() <= 0)
		{
			NGUIUtility.SetLabelText("0", numTrans);	
		}
	}
}
