/*
 * Orb widget that stores its orb id and picks which child object stands for its state and which
 * effect object plays its animation. Create and DoAnim only pick references; callers read them
 * through GetCurStates and GetCurAffect.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{
	public enum BallState
	{
		Normal = 0,
		Select = 1,
		Full = 2
	};

	public GameObject name;
	public GameObject affect;
	public GameObject fullAffect;
	public GameObject normalBall;
	public GameObject fullBall;
	public GameObject select;
	public AnimationClip animClip;

	private int id_;
	
	private GameObject curStateObj_;
	private GameObject curAffectObj_;

	public void Create(BallState state, int ballId)
	{
		id_ = ballId;
		// A state outside the three cases keeps the previous object.
		switch(state)
		{
			case BallState.Normal:
				curStateObj_ = normalBall;
				break;
			case BallState.Select:
				curStateObj_ = select;
				break;
			case BallState.Full:
				curStateObj_ = fullBall;
				break;
		}
	}

	public int GetId()
	{
		return id_;
	}
	
	public void SetId(int id)
	{
		id_ = id;
	}
	
	public GameObject GetCurStates()
	{
		return curStateObj_;
	}

	public GameObject GetCurAffect()
	{
		return curAffectObj_;
	}
	
	public AnimationClip GetAnimClip()
	{
		return animClip;
	}
	
	/// <summary>
	/// Dos the anim.
	/// </summary>
	/// <returns>
	/// The new affect gameobject
	/// </returns>
	/// <param name='upgrade'>
	/// If set to <c>true</c> is normal or upgrade
	/// </param>
	public GameObject DoAnim(bool upgrade)
	{
		// Destroys the object the previous DoAnim returned before picking a new one. The returned
		// object is the serialized field itself.
		if(curAffectObj_ != null)
		{
			Destroy(curAffectObj_);
			curAffectObj_ = null;
		}
		
		// true picks the full effect and false the normal one.
		if (upgrade)
		{
			curAffectObj_ = fullAffect;
		}
		else
		{
			curAffectObj_ = affect;
		}
		
		return curAffectObj_;
	}
}
