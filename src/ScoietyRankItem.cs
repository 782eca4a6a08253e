using UnityEngine;

/// <summary>
/// 条目有这几个控制. 排名, 社团名字, 帮主名字, 成员数, 声望..要加个ID..这样才可以添加伙伴
/// </summary>
public class ScoietyRankItem : MonoBehaviour {
	/// <summary>
	/// 社团的当前声望..
	/// </summary>
	public UILabel labSocietyFame;
	
	/// <summary>
	/// 显示排名
	/// </summary>
	public UILabel labSocietyRank;
	
	/// <summary>
	/// 社团名字,
	/// </summary>
	public UILabel labSocietyName;

	/// <summary>
	/// 帮主名字, 请求时使用
	/// </summary>
	public UILabel labSocietyOwnerName;
	
	/// <summary>
	/// 社团发展处..
	/// </summary>
	public UILabel labSocietyCounter;
	
	/// <summary>
	/// 查看社团,
	/// </summary>
	public GameObject btnSocietyView;

	/// <summary>
	/// 发送加入申请,
	/// </summary>
	public GameObject btnSocietyRequest;
	
	
	/// <summary>
	/// Both buttons have click handlers bound, but the handlers do nothing yet.
	/// </summary>
	public void Awake(){
		UIEventListener.Get(btnSocietyView).onClick = OnViewClickEventHandler;
		UIEventListener.Get(btnSocietyRequest).onClick = OnRequestClickEventHandler;
	}
	
	private void OnViewClickEventHandler(GameObject go){
		
	}
	
	private void OnRequestClickEventHandler(GameObject go){
		
	}
}
