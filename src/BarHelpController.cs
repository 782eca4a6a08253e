/*
 * Once PostStart runs, sets a fixed multi-line help text on the label under labelATrans.
 */
using UnityEngine;

public class BarHelpController : GUIHelpController {

	public Transform labelATrans;
	
	public override void PostStart() {
		NGUIUtility.SetLabelText("【时间压榨】\n在栏位上放置销售物品可产生犒赏。\n【房客意见】\n房客比较喜欢的摆设，其\n按摩率会受热情度的影\n响。\n【主人任务】\n完成主人布置的任务可\n以获得饰物奖励.", labelATrans);
	}
}
