/*
 * Replays one legacy Animation clip each time it stops, at a set speed, until a play count is
 * reached; times of -1 replays forever, and Get attaches the component on demand.
 */
using UnityEngine;

public class BJAnimController : MonoBehaviour {
	public string animationName;
	public float speed = 1f;
	public int times = -1;
	private int count = 1;

	public static BJAnimController Get(GameObject go)
	{
		BJAnimController control = go.GetComponent<BJAnimController>();
		if(null == control)
		{
			control = go.AddComponent<BJAnimController>();
		}

		return control;
	}

	void Start () {

		if(null == animationName || animationName == string.Empty)
		{
			animationName = animation.clip.name;
		}
	}

	void Update()
	{
		// count starts at 1, so times = 3 allows two replays from Update before it stops.
		if(-1 != times && count >= times)
		{
			return;
		}
		if(!animation.IsPlaying(animationName))
		{
			count++;
			animation.Rewind(animationName);
			animation[animationName].speed = speed;
			animation.Play(animationName);
		}
	}

	public bool IsFinish()
	{
		return !animation.IsPlaying(animationName) && -1 != times && !(count < times);
	}

}
