/*
 * A catchable fish. ComputeCatch rolls a random value against the fish's configured catch rate
 * times the scene rate, and once it succeeds the result stays true and Caught runs. Caught moves
 * the fish under the fish holder while keeping its pose, destroys its normal visual and builds a
 * struggle animation. It then tells the manager, schedules a score tip, and destroys the fish
 * object when the animation finishes.
 */
using UnityEngine;
using System.Collections;

public class Fish : MonoBehaviour 
{
	static float delayEffectTime = 1.0f;
	
	public int id_;
	public GameObject struggle_;
	public GameObject normal_;
	
	private bool isCaught_;
	

	public bool ComputeCatch( FishNet net )
	{
		// A fish that is already caught returns true at once, so later hits never roll again or
		// restart the catch.
		if( isCaught_ ) 
		{
			return isCaught_;
		}

		float probability = UnityEngine.Random.value;
		FishConfig fishConfig = FishManager.GetInstance().GetFishConfig( id_ );

		// With a caught rate of 0.5 and a scene rate of 0.8 the chance is 0.4, so a random value
		// of 0.3 catches and 0.6 does not.
		float secretRate = fishConfig.caughtRate_ * FishManager.GetInstance().GetSceneRate();

		if( probability < secretRate )
		{
			isCaught_ = true;
			StartCoroutine( Caught() );
		}
		
		return isCaught_;
	}

	private IEnumerator Caught()
	{
		//保存捕获的 鱼 到 Holder 对象中
		Vector3 fishPos = transform.position;
		// World position, scale and rotation are read before reparenting and written back after
		// it; the world scale is applied as the local scale under the holder.
		Vector3 fishScale = transform.lossyScale;
		Vector3 angles = transform.eulerAngles;

		transform.parent = FishManager.GetInstance().GetFishHolder();
		transform.position = fishPos;
		transform.localScale = fishScale;
		transform.eulerAngles = angles;

		GameObject struggleObj = HTUtility.BuildPrefab( struggle_, transform );
		
		iTween.Stop( gameObject );
		
		Destroy( normal_ );
		
		BJAnimController animController = struggleObj.GetComponent<BJAnimController>();
		
		FishManager.GetInstance().CaughtFish( this );
		StartCoroutine( DelayPlayEffect() );
		
		// Checks once per frame until the struggle animation reports it has finished.
		while( !animController.IsFinish() )
		{
			yield return 2;
		}
		
		Destroy( gameObject );
	}

	IEnumerator DelayPlayEffect()
	{
		yield return new WaitForSeconds( delayEffectTime );
		GameObject fishTipEffectObj = HTUtility.BuildPrefab( FishManager.GetInstance().GetPreFishTipEffect(), null );
		FishTipEffect fishTipEffect = fishTipEffectObj.GetComponent<FishTipEffect>();
		FishConfig fishConfig = FishManager.GetInstance().GetFishConfig( id_ );
		fishTipEffect.Init( fishConfig.score_ );
		fishTipEffectObj.transform.position = transform.position;
		Vector3 pos = fishTipEffectObj.transform.position;
		// The tip keeps the fish's x and z position but always sits at a y of -1.
		pos.y = -1.0f;
		fishTipEffectObj.transform.position = pos;
	}

	public bool IsCaught()
	{
		return isCaught_;
	}
}
