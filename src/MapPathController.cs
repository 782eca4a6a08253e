/*
 * Shows one path segment of the chapter map, either whole or revealed gradually by stepping its
 * material's alpha cutoff from startCutoff_ toward overCutoff_ in Update.
 */
using UnityEngine;

public class MapPathController : MonoBehaviour {
	public UIAtlas animAtlas;
	
	public int cutoffAlpha_;
	public UIWidget cutoffWidget_;
	
	public int startCutoff_;
	public int overCutoff_;
	
	public float animTime_;
	
	private bool isAnimating = false;
	private float cutoffRemainder_ = 0f;

	public void Start (){
		cutoffWidget_ = gameObject.GetComponent<UIWidget>();
	}

	public void Display(){
		gameObject.SetActive(true);
		isAnimating = false;
	}
	
	public void Unactive(){
		gameObject.SetActive(false);
	}
	
	public void DoAnim(){
		gameObject.SetActive(true);
		UISprite sprite = transform.GetComponent<UISprite>();
		// Switches the sprite to animAtlas and keeps the same sprite name.
		NGUIUtility.SetAtlas(animAtlas, transform, sprite.spriteName, true);
		
		isAnimating = true;
		cutoffRemainder_ = 0f;
		SetAlphaCutOff(startCutoff_);
	}
	
	public bool IsAnim(){
		return isAnimating;
	}
	
	public void SetAlphaCutOff(int cutOffAlpha){
		cutoffWidget_ = gameObject.GetComponent<UIWidget>();
		cutoffAlpha_ = cutOffAlpha;
		// Maps 0-255 to 0-1; for example, 128 gives about 0.502.
		float value = 1f * cutoffAlpha_ / 255;
		
		UIDrawCall target = null;
		
		BetterList<UIDrawCall> drawCalls = cutoffWidget_.panel.drawCalls;
		int size = drawCalls.size;
		for(int i = 0 ; i < size ;++i){
			UIDrawCall obj = drawCalls.buffer[i];
			// Prefers the panel draw call that uses the widget's material and sets the shared
			// material of its renderer; when there is none, the widget's own material is set.
			if (obj.material == cutoffWidget_.material) {
				target = obj;
				break;
			}
		}
 		
		if (target == null) {
			cutoffWidget_.material.SetFloat("_Cutoff", value);
		} else {
			MeshRenderer meshRenderer = target.gameObject.GetComponent<MeshRenderer>();
			Material mat = meshRenderer.sharedMaterial;		
			mat.SetFloat("_Cutoff", value);
		}
	}
	
	public void Update (){
		if(!isAnimating)
		{
			return;
		}
		// The per-frame step is accumulated as a float and only its whole part is applied,
		// so small steps still add up over frames.
		cutoffRemainder_ += (overCutoff_ - startCutoff_) / animTime_  * Time.deltaTime;
		// For example, a start of 255, an end of 0 and an animTime_ of 1 give -4.08 for a
		// 0.016-second frame: -4 is applied and -0.08 is carried over.
		int step = (int)cutoffRemainder_;
		cutoffRemainder_ -= step;
		cutoffAlpha_ += step;	
		int min = Mathf.Min(startCutoff_,overCutoff_);
		int max = Mathf.Max(startCutoff_, overCutoff_);
		cutoffAlpha_ = Mathf.Clamp(cutoffAlpha_,min,max);
		
		SetAlphaCutOff(cutoffAlpha_);
		// The animation stops once the clamp lands exactly on overCutoff_.
		if (cutoffAlpha_ == overCutoff_) {
			isAnimating = false;
			return;
		}
	}
}
