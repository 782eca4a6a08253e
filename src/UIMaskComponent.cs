/*
 * UI component that shows the shared mask layer on Start and on resume. On destroy it hides the
 * mask when isHideMaskLayer_ is true, which is the default. EndWithMask clears the flag before
 * ending, so a panel closed that way leaves the mask shown.
 */
using UnityEngine;

public class UIMaskComponent : UIComponent {

	private bool isHideMaskLayer_;
	
	public UIMaskComponent() : base () {
		isHideMaskLayer_ = true;
	}
	
	public override void Start() {
		base.Start();
		OpenMaskLayer();
	}

	public virtual void SetIsHideMaskLayer(bool isHideMaskLayer) {
		this.isHideMaskLayer_ = isHideMaskLayer;
	}
	
	public override void End() {
		base.End();
	}

	public virtual void EndWithMask() {
		isHideMaskLayer_ = false;

		base.End();
	}
	
	protected override void DestroyImpl() {
		base.DestroyImpl();

		if(isHideMaskLayer_) {
			CloseMaskLayer();
		}
	}
	
	public override void OnResume() {
		base.OnResume();
		OpenMaskLayer();
	}
	
	protected virtual void OpenMaskLayer() {
		Debug.Log("open mask ");
		UIManager.GetInstance().ShowMaskLayer();
	}
	
	protected virtual void CloseMaskLayer() {
		Debug.Log("close mask ");
		UIManager.GetInstance().HideMaskLayer();
	}
}
