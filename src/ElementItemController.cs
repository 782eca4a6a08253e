/*
 * Shows one element item. Create instantiates the prefab, and Init fills the count label and
 * mounts the model that matches the item's element type under mountObj. A first tap marks the item
 * selected and reports it through selectCallback. A tap while it is selected pops a light tip with
 * the item's description, and SetAnim blocks taps.
 */
using UnityEngine;

public class ElementItemController : MonoBehaviour {

	/// <summary>
	/// The parent obj.
	/// </summary>
	public GameObject mountObj;
	public UILabel numTxt;

	private KnapsackItem data_;

	// air element 
	public GameObject preAirElement;
	// fire element 
	public GameObject preFireElement;
	// water element 
	public GameObject preWaterElement;
	// soil element 
	public GameObject preSoilElement;

	public delegate void SelectItemDelegate(ElementItemController item);
	public SelectItemDelegate selectCallback;

	private GameObject bagItem_ = null;
	
	private bool isSelect_;
	private bool isAnim_;

	public static ElementItemController Create(GameObject preItem, KnapsackItem item) {
		GameObject gui = (GameObject)Object.Instantiate(preItem);
		ElementItemController obj = gui.GetComponent<ElementItemController>();
		obj.Init(item);
		return obj;
	}

	private void Awake(){
	}

	private void Init(KnapsackItem item){
		data_ = item;
		isSelect_ = false;

		if(numTxt != null){
			numTxt.text = item.GetNum().ToString();
		}

		GameObject itemModel = null;

		// Only the four element types have a model, so for any other type itemModel stays null
		// when it is passed to AddChild.
		if(item.GetItemType() == KnapsackType.MetallAir){
			itemModel = preAirElement;
		} else if(item.GetItemType() == KnapsackType.MetallFire){
			itemModel = preFireElement;
		} else if(item.GetItemType() == KnapsackType.MetallWater){
			itemModel = preWaterElement;
		} else if(item.GetItemType() == KnapsackType.MetallSoil){
			itemModel = preSoilElement;
		}

		bagItem_ = NGUITools.AddChild(mountObj, itemModel); 
	}
	
	public KnapsackItem GetData(){
		return data_;
	}
	
	public void ClearSeleted(){
		isSelect_ = false;
	}
	
	public void UpdateItem(KnapsackItem item){
		data_ = item;

		if(numTxt != null){
			numTxt.text = item.GetNum().ToString();
		}
	}

	/// <summary>
	/// Replaces only the shown text; data_ and its count stay as they are.
	/// </summary>
	public void SetNumValue(string value){
        if(numTxt != null){
            numTxt.text = value;
        }
	}
	
	private void OnBtnDown(GameObject go){
		if(isAnim_) {
			return;
		}

		// Example: with no callback set, the first tap selects the item and shows the detail at
		// once. Later taps keep showing it, because isSelect_ stays true until ClearSeleted.
		if(isSelect_){
			OnRewardDetail(go);
		}else{
			isSelect_ = true;
			if(selectCallback != null) {
				selectCallback(this);
			} else {
				OnRewardDetail(go);
			}

		}
	}
	
	public void OnRewardDetail(GameObject target) {
		string desc = KnapsackManager.GetInstance().GetItemDesc(data_.GetItemType());

		int fontSize = 14;
		LightTipController obj = LightTipController.Create(desc, fontSize, target.transform.position);
		obj.NoStartAnim();

		RenderQueueModifier renderQueueModifier = obj.gameObject.AddComponent<RenderQueueModifier>();
		renderQueueModifier.DoUpdate();
	}

	public void SetAnim(bool isAnim) {
		isAnim_ = isAnim;
	}
}
