/*
 * Panel listing society join applicants. Create instantiates the prefab, and Init immediately
 * requests the applicant list. The reply's members array is parsed into SocietyAuditInfo records,
 * which are appended to datas_ and turned into one SocietyJoinItemListController per record not
 * yet disposed. Both RefreshList and the per-item DelItem callback reposition the grid and toggle
 * the no-data panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocietyAuditController :TabItemController
{
	private const string GUI_PATH = "Society/SocietyAuditPanel";
	private const short APPLYER_MEMBER_LIST_COMMAND = 23314;
  	public UIGrid uiGrid;
  	private bool isNoApply = false;//是否没有, 申请者
	private List<SocietyAuditInfo> datas_ = new List<SocietyAuditInfo>();//存储数据的list队列
	private List<SocietyJoinItemListController> items_ = new List<SocietyJoinItemListController>();//Item镜像列表；
	
	public static SocietyAuditController Create()
	{
		var go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
		SocietyAuditController methodsModule = go.GetComponent<SocietyAuditController>();//得到控制器
		methodsModule.Init();//进行初始化
		return methodsModule;
	}		
	
	public void Init()
	{
		OnRequset();//请求数据
	}
	
	//请求申请者数据
	public void OnRequset()
	{
		SocketNetCommand cmd = new SocketNetCommand(APPLYER_MEMBER_LIST_COMMAND,OnRequsetSuccess);
		cmd.AddField("gpld", PlayerInfo.GetInstance().GetUserId());
		SocketManager.GetInstance().Send(cmd);
	}
	
	//数据请求成功后Load数据
	public void OnRequsetSuccess(MiniJson.JsonValue jsondata)
	{
		LoadJson(jsondata.Get("members"));
	}
	
	//测试Json格式数据
	public void TestJson()
	{
		// Builds twelve copies of one sample applicant and feeds them through LoadJson like a
		// server reply.
		MiniJson.JsonValue jsondata = MiniJson.JsonValue.Array();//得到Json队列
		MiniJson.JsonValue data = MiniJson.JsonValue.Object();//得到Json变量
		data.Add("level",1);//等级
		data.Add("fame",100);//声望
		data.Add("name","尽管你自闭吧");//昵称
		data.Add("vipLevel",5);
		data.Add("icon",1);//头像
		for(int i=0;i<12;i++)//12条数据
		{
			jsondata.Add(data);//添加到队列中
		}
		LoadJson(jsondata);//将Json格式数据加载进来
	}
	
	//加载Json格式数据
	public void LoadJson(MiniJson.JsonValue jsonData)
	{	
		// Appends to datas_ without clearing it, so each call adds to the records already loaded
		// before the list is rebuilt.
		for (int i =0; i < jsonData.GetLength();i++)//循环存储数据
		{
			SocietyAuditInfo item = new SocietyAuditInfo();//先构造数据类，把属性记录
            item.Load(jsonData.Get(i));
			datas_.Add(item);//添加数据
		}
		RefreshList();//创建Item，刷新界面
	}
	
	public override void NextFrame(){
		base.NextFrame ();
	}	
	
	//创建Item，刷新界面
	public void RefreshList()
	{
		// Existing item controllers are ended and forgotten first, so every rebuild starts from an
		// empty list.
		foreach (SocietyJoinItemListController itemController in items_)//首先 到达item控制器
		{
			itemController.End();//清空
		}
		items_.Clear();//清空item列表
		foreach (SocietyAuditInfo models in datas_) {
			if (!models.GetIsDisposed()) {
				SocietyJoinItemListController item = SocietyJoinItemListController.Create(models,DelItem);//再创建控制器
				items_.Add (item); //创建Item添加到item列表

				NGUIUtility.SetParent(item.gameObject, uiGrid.gameObject);
			}
		}
        uiGrid.Reposition();
		if(items_.Count == 0){
			isNoApply = true;
			AddNoDataPanel();
		}else{
	        isNoApply = false;
	        RemoveNoDataPanel();
        }
	}
	
	//处理后，改变lab信息，移除item
	public void DelItem(){
			uiGrid.Reposition();
			// Counts the grid's children rather than items_, so it reflects what is left under the
			// grid after an item is handled.
			if (uiGrid.transform.childCount == 0) {
				isNoApply = true;
				AddNoDataPanel();
			} else {
				isNoApply = false;
				RemoveNoDataPanel();
			}
	}
	
}
