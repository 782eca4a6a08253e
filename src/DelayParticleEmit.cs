/*
 * On Awake, stops the object's ParticleController and plays it again after delayTime seconds, so
 * the effect starts late.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (ParticleController))]
public class DelayParticleEmit : MonoBehaviour {

	public float delayTime = 1;

	void Awake()
	{
		StartCoroutine(StartPlayImpl());
	}

	IEnumerator StartPlayImpl()
	{
		ParticleController pc = gameObject.GetComponent<ParticleController>();

		pc.Stop();
		yield return new WaitForSeconds(delayTime);
		pc.Play();
	}
}
