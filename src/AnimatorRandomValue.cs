/*
 * Every 0.15 seconds for the object's life, sets the animator float named by key to a random value
 * from 0 to 1.
 */
using UnityEngine;
using System.Collections;

public class AnimatorRandomValue : MonoBehaviour {

	public Animator animator;
	public string key = "to2";

	// Use this for initialization
	void Start () {
		StartCoroutine (GenRandom());
	}
	
	private IEnumerator  GenRandom(){

		while(true){
			yield return new WaitForSeconds(0.15f);
			if(animator != null)
			{
				animator.SetFloat(key,Random.value);
			}
		}
	}
}
