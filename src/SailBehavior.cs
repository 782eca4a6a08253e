/*
 * Swaps a ship sail's texture and restores it. Init or CopyMats finds the renderer material whose
 * name is the sail material's name plus " (Instance)", and records that material and its original
 * texture. SetTexture applies a main texture and a flag texture and hides the original ornaments;
 * Revert restores the original texture and shows them again. Init works on a clone of the matched
 * material, while CopyMats keeps the renderer's own instance.
 */
using UnityEngine;

public class SailBehavior : MonoBehaviour {
	
	private static string SHADER_FLAG_TEXTURE_NAME = "_FlagTex";
	private static string COLOR_NAME = "_Color";
	private static string NAME_SUFIX = " (Instance)";
	
	public Material sailMaterial;
	public GameObject[] originOrnaments;
	
	private Material[] mats_;
	private Material realSailMat_;
	private Texture originTex_;

	public void Init() {
		mats_ = GetComponent<Renderer>().materials;
		for(int i = 0; i < mats_.Length; i++) {
			// Renderer.materials returns instance copies whose names carry the " (Instance)"
			// suffix, so the suffixed name picks out the sail slot.
			string name = sailMaterial.name + NAME_SUFIX;
			if(mats_[i].name == name) {
				Material newMat = new Material(mats_[i]);
				newMat.name = name;
				mats_[i] = newMat;
				realSailMat_ = newMat;
			}
		}
		originTex_ = realSailMat_.mainTexture;
		GetComponent<Renderer>().materials = mats_;
	}

	public void SetTexture(Texture baseTex, Texture tex) {
		// Initializes lazily on first use; Revert does the same.
		if (realSailMat_ == null) {
			Init();
		}
		realSailMat_.mainTexture = tex;
		realSailMat_.SetTexture(SHADER_FLAG_TEXTURE_NAME, baseTex);
		foreach(GameObject originOrnament in originOrnaments) {
			originOrnament.SetActive(false);
			Debug.Log("ornaments are false now ");
		}
	}
	
	public Texture GetTexture() {
		return realSailMat_.mainTexture;
	}

	public void Revert() {
		if (realSailMat_ == null) {
			Init();
		}
		realSailMat_.mainTexture = originTex_;
		realSailMat_.SetTexture(SHADER_FLAG_TEXTURE_NAME, null);
		foreach(GameObject originOrnament in originOrnaments) {
			originOrnament.SetActive(true);
		}
	}
	
	public void CopyMats() {
		mats_ = GetComponent<Renderer>().materials;
		GetComponent<Renderer>().materials = mats_;
		for(int i = 0; i < mats_.Length; i++) {
			string name = sailMaterial.name + NAME_SUFIX;
			if(mats_[i].name == name) {
				realSailMat_ = mats_[i];
			}
		}
		// Falls back to the first material when no name matches.
		if(realSailMat_ == null) {
			realSailMat_ = mats_ [0];
		}
		originTex_ = realSailMat_.mainTexture;
	}
	
	public void OnDestroy() {
		if(mats_ == null) {
			return;
		}
		// Destroys every material held in mats_ when the component goes away.
		foreach(Material mat in mats_) {
			DestroyImmediate(mat);
		}
	}
}
