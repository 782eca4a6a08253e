/*
 * Plays the battle camera's ready, die and crit-shock clips on one Animation, each set to play
 * once. The ready and die coroutines raise isPlayAnim_ while they run, so a crit shock asked for
 * meanwhile is dropped, and callers can poll IsPlayAnim. The banner, route, treasure and effect
 * fields are set from outside and not read in this class.
 */
using UnityEngine;
using System.Collections;

public class BattleSceneManager : MonoBehaviour
{
	public BattleNo1Banner banner;
	public RouteNamePair routePath = new RouteNamePair();
	public GameObject[] preTreasureObjs = new GameObject[0];

	public GameObject trailEffect;
	public GameObject bossEffect;
	public GameObject shipFailEffect;
	public GameObject bossFailEffect;

	public Animation cameraAnim;
	public string readyAnimName = "ready";
	public string attackDieAnimName = "attackDie";
	public string defendDieAnimName = "defendDie";
	public string critShockAnimName = "critShock";

	private bool isPlayAnim_ = false;

	public bool IsPlayAnim()
	{
		return isPlayAnim_;
	}

	public IEnumerator PlayReadyAnim()
	{
		isPlayAnim_ = true;
		yield return StartCoroutine(PlayCameraAnim(readyAnimName));
		isPlayAnim_ = false;
	}

	public IEnumerator PlayDieCameraAnim(bool isDefend)
	{
		isPlayAnim_ = true;
		yield return StartCoroutine(PlayCameraAnim(isDefend ? defendDieAnimName : attackDieAnimName));
		isPlayAnim_ = false;
	}

	// A shake never cuts into the ready or die animation.
	public void PlayCritShock()
	{
		if (isPlayAnim_ || cameraAnim == null)
		{
			return;
		}

		cameraAnim[critShockAnimName].wrapMode = WrapMode.Once;
		cameraAnim.Play(critShockAnimName);
	}

	private IEnumerator PlayCameraAnim(string animName)
	{
		if (cameraAnim == null)
		{
			yield break;
		}

		cameraAnim[animName].wrapMode = WrapMode.Once;
		cameraAnim.Play(animName);
		// One frame is waited before polling, so the clip has started. After that, IsPlaying is
		// checked each frame until the clip ends.
		yield return 0;
		while (cameraAnim.IsPlaying(animName))
		{
			yield return 0;
		}
	}
}
