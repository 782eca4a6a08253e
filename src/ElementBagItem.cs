/*
 * Wraps one knapsack item shown in an element panel. Init stores the item and builds its visual
 * under mountObj, and taps switch between selecting the item and showing its detail. The border
 * sprite's visibility doubles as the selected flag, and SetAnim blocks taps while it is set.
 */
using UnityEngine;

public class ElementBagItem : MonoBehaviour {

	/// <summary>
	/// The parent obj.
	/// </summary>
	public GameObject mountObj;
	
	public UISprite sptBorder;

	private KnapsackItem data_;

	public GameObject preBagItem;
	
	private GameObject bagItem_ = null;

	private bool isAnim_;


	private void Awake(){

	}
	
	public void Init(KnapsackItem item){
		data_ = item;
		sptBorder.gameObject.SetActive(false);
		CreateBagItem(item);
	}

	private void CreateBagItem(KnapsackItem item){
		// Uses the assigned prefab when there is one, and otherwise the helper's default item
		// layout.
		if(preBagItem != null){
			bagItem_ = GUIHelpManager.GetInstance().CreateKnapsackInfoItemByPrefab(item, preBagItem, mountObj);
		}else{
			bagItem_ = GUIHelpManager.GetInstance().CreateKnapsackInfoItem(item, mountObj); 
		}
	}
	
	public KnapsackItem GetData(){
		return data_;
	}
	
	public void ClearSeleted(){
		sptBorder.gameObject.SetActive(false);
	}
	
	public void UpdateItem(KnapsackItem item){
		CreateBagItem(item);
	}
	
	private void OnBtnDown(GameObject go){
		if(isAnim_) {
			return;
		}

		if(sptBorder.gameObject.activeSelf){
			bagItem_.SendMessage("OnRewardDetail", go);
		}else{
			sptBorder.gameObject.SetActive(true);
			NGUITools.FindInParents<ElementPanel>(gameObject).SelectItem(this);
		}
	}

	public void SetAnim(bool isAnim) {
		isAnim_ = isAnim;
	}
}
