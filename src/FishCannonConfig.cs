/*
 * Cannon settings read from JSON; Init overwrites every default field, including a freshly drawn
 * catch rate.
 */
using UnityEngine;

public class FishCannonConfig {
	public float cannonCD_;

	//场景id
	public int sceneId_;

	//子弹的速度
	public float bulletSpeed_ = 1f;

	public int netScale_ = 1;

	//捕获率
	public float caughtRate_ = 0.9f;

	public void Init( MiniJson.JsonValue json )
	{
		float caughtRateBegin = json.Get( "caughtRateBegin" ).GetFloat();
		float caughtRateEnd = json.Get( "caughtRateEnd" ).GetFloat();
		// The catch rate is drawn once per Init between the begin and end values: 0.6 and 0.8 give
		// some rate in that range.
		caughtRate_ = Random.Range( caughtRateBegin, caughtRateEnd );

		netScale_ = json.Get( "netScale" ).GetInt();
		sceneId_ = json.Get( "sceneId" ).GetInt();
		cannonCD_ = json.Get( "cannonCd" ).GetFloat();
		bulletSpeed_ = json.Get( "bulletSpeed" ).GetFloat();
	}
}
