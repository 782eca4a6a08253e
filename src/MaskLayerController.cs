/*
 * Full-screen mask that switches between a plain dimmed mask and a blurred render-texture
 * background. Init gives normalMask_ its own copy of the material, so color changes touch only
 * this instance, and OnDestroy destroys that copy. The show methods set the mask to black with
 * noBlurAlpha_ or blurAlpha_ and toggle the blur object.
 */
using UnityEngine;

public class MaskLayerController : MonoBehaviour { 

	public Transform	scaleTrans_;
	public UITexture		normalMask_;
	public UITexture		maskTex_;
	public UITexture		blurObject_;
	public float	noBlurAlpha_;
	public float	blurAlpha_; 
	private bool		isBlur_;

	private Material	maskMat_;

	private static string GUI_PATH = "GUI/MaskLayer";

	/// <summary>
	/// Use this rather than a bare instance: Init creates the maskMat_ that the show methods and
	/// OnDestroy rely on.
	/// </summary>
	public static MaskLayerController Create(){
		
		GameObject go = GameObject.Instantiate(Resources.Load(GUI_PATH)) as GameObject;
		
		MaskLayerController controller = go.GetComponent<MaskLayerController>();
		controller.Init();
		
		return controller;
	}

	private void Init(){
		maskMat_ = new Material(normalMask_.material);
		normalMask_.material = maskMat_;
	}

	public void Start(){
		isBlur_ = true;
		ScaleObject(scaleTrans_);
		

		
		
		// Zeroes this object's x rotation.
		Vector3 localRo = transform.localEulerAngles;
		localRo.x = 0;
		transform.localEulerAngles = localRo;
	}

	public void ShowNormalMask(){
		normalMask_.material = maskMat_;
		Color c = maskMat_.color;
		c = Color.black;
		c.a = noBlurAlpha_;
		maskMat_.color = c;

		normalMask_.gameObject.SetActive(true);
		blurObject_.gameObject.SetActive(false);
		isBlur_ = false;
	}

	public void End(){
		transform.parent = null;
		Destroy(gameObject);
	}

	public void OnDestroy(){
		DestroyImmediate(maskMat_);
	}

	public void ShowMaskTex(bool isShow){
			maskTex_.gameObject.SetActive(isShow);
	}

	public void ShowBlurObject(){
		normalMask_.material = maskMat_;
		normalMask_.gameObject.SetActive(true);
		blurObject_.gameObject.SetActive(true);
				Color c = maskMat_.color;
				c = Color.black;
				c.a = blurAlpha_;
				maskMat_.color = c;
		ScaleObject(blurObject_.transform);
		
		isBlur_ = true;
	}

	public void SetMaskPosZ(float val){
		Vector3 localPos = normalMask_.transform.localPosition;
		// Sets the mask's z so that its local z plus this object's local z equals val.
		localPos.z = val - transform.localPosition.z;
		normalMask_.transform.localPosition = localPos;
	}

	public void ScaleObject(Transform trans){
		float scale = UIManager.GetInstance().GetScale();
		Debug.Log("scale is " + scale);
			// Sizes the object to the screen in UI units; for example, 1280x720 at scale 2 gives
			// 640x360.
			trans.localScale = new Vector3(Screen.width/scale,Screen.height/scale,1);
	}

	public void SetTexture(RenderTexture renderTexture){
		blurObject_.mainTexture = renderTexture;
	}

}
