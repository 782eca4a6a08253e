using UnityEngine;

/// <summary>
/// Sweeps a shader position _MovePosX from startPos_ until it passes nullRange_.z, jumping over the
/// gap between nullRange_.x and nullRange_.y.
/// </summary>
public class MaskMoveAnim : MonoBehaviour {
	
	public float moveSpeed_;
	public Vector3 nullRange_;

		public float startPos_ = -0.2f;

	public float curPos_;

	private UISprite uiSprite_;
	private Material mat_;

	private bool isStartAnim_;
	
	public void Start(){
		uiSprite_ = transform.GetComponent<UISprite>();
		uiSprite_.alpha = 0;
	}
	
	public void PlayAnimation(){
		isStartAnim_ = true;
		ResetAnim();
	}

	public void StopAnim(){
			if (uiSprite_ == null){
				uiSprite_ = transform.GetComponent<UISprite>();
			}
			ResetAnim();
			uiSprite_.alpha = 0;
			isStartAnim_ = false;
	}
	
	public void ResetAnim(){
		uiSprite_.alpha = 1;
		curPos_ = startPos_; 
		SetMaskPos();
	}
	
	public void Update(){
		if(!isStartAnim_)
			return ; 
		
		
		curPos_ += moveSpeed_ * Time.deltaTime;
		
		
		// A position inside the (x, y) gap jumps straight to y, so that part of the sweep is never
		// shown.
		if (curPos_ > nullRange_.x && curPos_ < nullRange_.y){
			curPos_ = nullRange_.y;
		}
		

		SetMaskPos();

		
		// Past z the sweep ends once: it hides the sprite and stops; it does not loop.
		if (curPos_ > nullRange_.z){
			curPos_ = startPos_;
			uiSprite_.alpha = 0;
			SetMaskPos();
			
			isStartAnim_ = false;
		}
		
		
		
		
	}
	
	
	public void SetMaskPos(){
		UIDrawCall drawCall = null;
			// Before the sprite has a panel there is no draw call to update, so the call does
			// nothing.
			if (uiSprite_.panel == null) return ;
		BetterList<UIDrawCall> drawCalls = uiSprite_.panel.drawCalls;
		
		
		
		for (int i = 0,imax = drawCalls.size; i < imax; ++i){
			UIDrawCall dc = drawCalls.buffer[i];
			// NGUI draws with a draw-call material instead of the sprite's own, so that material
			// is found and used; the sprite material is the fallback.
			if (dc.material == uiSprite_.material){
				drawCall = dc;
				break;
			}
		}
		
		if (drawCall == null)
		{
			mat_ = uiSprite_.material;
		}
		else
		{
			MeshRenderer renderer = drawCall.gameObject.GetComponent<MeshRenderer>();
			

			mat_ = renderer.sharedMaterial;
			
		}
		
		mat_.SetFloat("_MovePosX",curPos_);
	}
	
	public bool IsFinish(){
		return !isStartAnim_;
	}
}
