/*
 * A catching net spawned where a bullet lands. Create instantiates the prefab, and Init scales it
 * by the cannon config's netScale_, places it at the bullet under the tool holder and starts
 * Control. While the trigger is active OnTriggerEnter collects fish. Control then resolves catches
 * on them, renews the check value, saves, and destroys the net after its animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class FishNet : MonoBehaviour {
	private FishCannonConfig fishCannonConfig_;
	
	public Animation netAnim;
	
	public AudioClip netAudioClip;
	
	private FishBullet fishBullet_;	
	/// <summary>
	/// Keyed by fish object, so a fish that touches the net with several colliders is tried only
	/// once.
	/// </summary>
	private Dictionary<GameObject, Fish> fishMap_ = new Dictionary<GameObject, Fish>();
	private bool isCatch_;
	
	public static FishNet Create(GameObject preFishNet, FishBullet bulletObj) {
		GameObject netObj = GameObject.Instantiate(preFishNet) as GameObject;
		FishNet fishNet = netObj.GetComponent<FishNet>();
		fishNet.Init(bulletObj);
		return fishNet;
	}
	
	void Init(FishBullet fishBullet) {
		fishBullet_ = fishBullet;
		fishCannonConfig_ = FishManager.GetInstance().GetFishCannonConfig();
		
		// The scale is read from the prefab before reparenting and is then set as the local scale
		// under the tool holder.
		Vector3 scale = this.transform.localScale * (float)fishCannonConfig_.netScale_;
		transform.parent = FishManager.GetInstance().GetToolHolder();
		transform.localScale = scale;
		transform.position = fishBullet.transform.position;
		transform.localEulerAngles = new Vector3(0, 0, 0);
		
		AudioManager.GetInstance().PlaySound(netAudioClip);
		StartCoroutine(Control());
	}
	
	public void OnTriggerEnter(Collider collision) {
		GameObject fishObj = null;
		// A collider counts if it, or its direct parent, has the "fish" tag.
		if (collision.gameObject.CompareTag("fish")) {
			fishObj = collision.gameObject;
		}
		else if (collision.transform.parent != null &&
			collision.transform.parent.gameObject.CompareTag("fish")) {
			fishObj = collision.transform.parent.gameObject;
		}
		
		if (fishObj != null) {
			Fish fish = fishObj.GetComponent<Fish>();
			fishMap_[fishObj] = fish;
		}
	}
	
	public IEnumerator Control() {
		// Waits one frame before computing catches, so only fish collected by then are tried.
		yield return 2;
		isCatch_ = true;
		ComputeNetFish();
		// Any FishInfo change made while computing catches is covered by the check value renewed
		// here, before the save.
		FishManager.GetInstance().GenCheckValue();
		FishManager.GetInstance().Save();
		
		while (netAnim.IsPlaying(netAnim.clip.name)) {
			yield return new WaitForSeconds(0.3f);
		}
		Destroy(gameObject);
	}
	
	public float GetNetPro() {
		return fishCannonConfig_.caughtRate_;
	}
	
	private void ComputeNetFish() {
		foreach (Fish fish in fishMap_.Values) {
			if (fish.IsCaught()) {
				continue;
			}
			fish.ComputeCatch(this);
		}
	}
}
