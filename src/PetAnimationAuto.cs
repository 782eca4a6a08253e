using UnityEngine;
using System.Collections;

public class PetAnimationAuto : MonoBehaviour
{
	public static PetAnimationAuto Get(GameObject go)
	{
		PetAnimationAuto auto = go.GetComponent<PetAnimationAuto>();
		if (null == auto)
		{
			auto = go.AddComponent<PetAnimationAuto>();
		}
		return auto;
	}

	public string stand = "stand";
	public string happy = "happy";
	public float minStandTime = 3.0f;
	public float maxStandTime = 6.0f;

	private Animation animComponent;

	void Awake()
	{
		animComponent = GetComponentInChildren<Animation>();
	}

	void OnEnable()
	{
		StopAllCoroutines();
		StartCoroutine(_AutoPlay());
	}

	// Stands for a while, plays happy once, and stands again, in place. A model without the stand clip
	// (an egg, which shakes and breaks) is left to its own clips; happy is played where the model holds it.
	IEnumerator _AutoPlay()
	{
		if (null == animComponent || null == animComponent[stand])
		{
			yield break;
		}

		while (true)
		{
			animComponent[stand].wrapMode = WrapMode.Loop;
			animComponent.CrossFade(stand);
			yield return new WaitForSeconds(Random.Range(minStandTime, maxStandTime));

			if (null == animComponent[happy])
			{
				continue;
			}
			animComponent[happy].wrapMode = WrapMode.Once;
			animComponent.CrossFade(happy);
			yield return 0;
			while (animComponent.IsPlaying(happy))
			{
				yield return 0;
			}
		}
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}
}
