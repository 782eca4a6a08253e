/*
 * Builds one result row of the GVG log. Create instantiates the row under a parent, and Init fills
 * the attack and defend views from the log entry at index. Init also tracks streaks through
 * counters shared in GVGManager, comparing each entry's result with the entry before it. Rows must
 * therefore be created in index order after the counters are reset.
 */
using UnityEngine;
public class GVGWarPrizeItem : MonoBehaviour {
	
	
	private static string GUI_PATH="GUI/Warfare/GVGWarPrizeItem";
	public GVGWarPrizeItemView attackView;
	public GVGWarPrizeItemView defendView;
	
	public GameObject attackStreakObj;
	public GameObject defendStreakObj;
	public LanguageGVGTextPair attackWinStreak;
	public LanguageGVGTextPair defendWinStreak;
	
	#region 
	
	public static GVGWarPrizeItem Create(MiniJson.JsonValue jsonData,GameObject parent,int index)
	{
		GameObject go = (GameObject) Instantiate(Resources.Load(GUI_PATH));
		
		NGUIUtility.SetParent(go,parent);
		GVGWarPrizeItem controller = go.GetComponent<GVGWarPrizeItem>();
		controller.Init(jsonData,index);
		
		
		return controller;
	}
	
	
	private void Init(MiniJson.JsonValue jsonData,int index)
	{
		
		MiniJson.JsonValue attackData=jsonData.Get(index);
		
		// Any positive isWin marks the attacker as the round's winner; the defend view gets the
		// opposite.
		bool isWin=attackData.Get("isWin").GetInt()>0?true:false;
		
		attackView.Refresh(attackData,"attack",isWin);
		defendView.Refresh(attackData,"defend",!isWin);
		
		if(index==0)
		{
			return;
		}
			
		
		int preResult=jsonData.Get(index-1).Get("isWin").GetInt();
		int curResult=attackData.Get("isWin").GetInt();
		
		// Equal results extend a streak. A repeated win adds to the win counter and shows it on
		// the attacker; a repeated non-win adds to the lose counter and shows it on the defender.
		// For results 1,1,0,0, rows 1 and 3 show badges, and row 2 clears both counters.
		if(preResult==curResult)
		{
			if(curResult>0)
			{
				GVGManager.GetInstance().AddWinNum();
				attackStreakObj.SetActive(true);
				attackWinStreak.Refresh(GVGManager.GetInstance().GetWinNum().ToString());
			}else{
				
				GVGManager.GetInstance().AddLoseNum();
				defendStreakObj.SetActive(true);
				defendWinStreak.Refresh(GVGManager.GetInstance().GetLoseNum().ToString());
			}		
		}else{
			
			GVGManager.GetInstance().ClearWinNum();
			GVGManager.GetInstance().ClearLoseNum();
		}

	}
	#endregion
}


public class GVGWarPrizeItemView : MonoBehaviour {
	
	public UILabel levelLabel;
	public UILabel nameLabel;
	public UISprite icon;
	public UISprite iconBg;
	private static string LOSE_FORMAT="[686868]Lose•[-]{0}";
	private static string WIN_FORMAT="[e98e3a]Win•[-]{0}";
	
	#region
	public void Refresh(MiniJson.JsonValue jsonData,string type,bool isWin)
	{
		MiniJson.JsonValue attackOrDeffendData;
		
		// Any type other than "attack" reads the defend data.
		if(type=="attack")
		{
			attackOrDeffendData=jsonData.Get("attack");
		}else
		{
			attackOrDeffendData=jsonData.Get("defend");
		}
		
		GUIHelpManager .GetInstance() .SetIcon(attackOrDeffendData.Get("icon").GetInt(),this.icon.transform,false);
		if(isWin)
		{
			this.nameLabel.text=string.Format(WIN_FORMAT,attackOrDeffendData.Get("name").GetString());
			this.iconBg.spriteName="player_win_bg";
		}else
		{
			this.nameLabel.text=string.Format(LOSE_FORMAT,attackOrDeffendData.Get("name").GetString());
			this.iconBg.spriteName="player_lose_bg";
		}
		
		this.nameLabel.color=ColorsFactory.GetInstance().GetNobilityColor(attackOrDeffendData.Get("nobility").GetInt());
		this.levelLabel.text=attackOrDeffendData.Get("level").GetInt().ToString();
		
		
	}
	#endregion
	
}
