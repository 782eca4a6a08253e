/*
 * Keeps one BallData record per ball id and swaps the visual child under each ball between the
 * normal, selected and full prefabs. ArtifactController calls Load once per ball, then RefreshBall
 * when the artifact changes and OnFuMo after each successful enchant reply. Each of these destroys
 * the old child and adds a new one with NGUITools.AddChild. OnFuMo sets isAnim_, and also
 * isUpgrade_ on a level change; the coroutines clear them after delays, and callers poll IsAnim
 * and GetIsUpGrade. Several loops index ballDatas_ from 1 to Count, so ball ids must run from 1
 * without gaps.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
public class ArtifactBallController : MonoBehaviour 

{

	private const int FULL_EXP = 90;
	private const string SPACE = " ";
	
	/// <summary>
	/// Per-ball record: curBallTrans is the instantiated ball, curBallObj the state visual added
	/// under it, and state the prefab that visual was made from.
	/// </summary>
	private class BallData
	{
		public int id;
		public string name;
		public GameObject curBallTrans;	
		public GameObject state;
		public GameObject curBallObj;
		public GameObject nameObj;
		public GameObject upAffectObj;
		
	}
	/// <summary>
	/// Keyed by ball id; RefreshBall, DestroyAllBall, UpGradeAffect and ReSetBallSpeed look up keys
	/// 1..Count, so a missing id throws KeyNotFoundException.
	/// </summary>
	private Dictionary<int,BallData> ballDatas_ = new Dictionary<int, BallData>();
	/// <summary>
	/// Level seen by the last SetData; OnFuMo compares it with info.GetLevel() to tell a plain exp
	/// gain from a level-up.
	/// </summary>
	private int curArtLevel_ =1;
	private bool isAnim_;
	private bool isUpgrade_;
	private int curSelectBall =1;
	
	private GameObject selectBallObj_;
	private GameObject affectObj_;
	
	/// <summary>
	/// Speed restored once the upgrade effect ends; the public animSpeed is the faster speed used
	/// while it plays.
	/// </summary>
	private float animSpeed_  = 1f;
	
	private ArtifactLevelConfig curArtifactLevel_;
	
	private List<GameObject> affects_ = new List<GameObject>();
	
	public GameObject normal;
	public GameObject full;
	public GameObject affect;
	public GameObject selected;
	public GameObject fumoAffect;
	public GameObject sparks;
	public GameObject name;
	
	public UILabel ballNameTxt;
	
	public TouchHandler selectBall;
		
	public AudioClip audioClip;
	
	public float waitTime;
	public float animSpeed;
	
	
	//load all ball
	public void Load(GameObject ball,ArtifactInfo info,int id,int ballId)
	{
		if(null == ball)
		{
			return;
		}
		curSelectBall = ballId;
		BallData data = new BallData();
		data.id = id;
		data.curBallTrans = ball;
		
		SetData(id,data,info);
		
		ballDatas_[id] = data;
		
		ShowBall( data );
	}
	
	private void ShowBall( BallData data )
	{
		data.curBallObj = NGUITools.AddChild(data.curBallTrans, data.state);
	}

	/// <summary>
	/// Full wins over selection: a ball whose exp is full shows full even when selected, otherwise
	/// the selected id gets selected and the rest normal. As a side effect it records the info's
	/// level in curArtLevel_.
	/// </summary>
	private void SetData(int curID,BallData data,ArtifactInfo info)
	{
		if( curID == curSelectBall)
		{
			if(IsExpFull( info, curID))
			{
				data.state = full;
			}
			else
			{
				data.state = selected;
			}
			
		}
		else
		{
			if(IsExpFull( info, curID))
			{
				data.state = full;
			}
			else
			{
				data.state = normal;
			}
		}
		curArtLevel_ = info.GetLevel();
	}
	
	/// <summary>
	/// Caches the ball's level config in curArtifactLevel_ and reports full once the ball's exp at
	/// the current level reaches the config's exp, e.g. 50 of 50 gives true and 49 of 50 gives
	/// false.
	/// </summary>
	public bool IsExpFull(ArtifactInfo info , int id)
	{
		curArtifactLevel_ = ArtifactManager.GetInstance().GetArtifactLevelConfig( info,id );
		
		if(info.GetExpByBallId( id, info.GetLevel()) < curArtifactLevel_.GetExp() )
		{
			return false;
		}
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// curSelectBall moves even when the ball is full; only the visual swap is skipped.
	/// </summary>
	public void Selected(int ballId)
	{
		curSelectBall = ballId;
		BallData data = ballDatas_[curSelectBall];
		if( data.state == full)
		{
			return;
		}

		Destroy(data.curBallObj);
		data.state = selected;
		data.curBallObj = NGUITools.AddChild(data.curBallTrans, selected);
		
	}
	
	/// <summary>
	/// Acts on the ball in curSelectBall and swaps in the normal visual without changing
	/// data.state.
	/// </summary>
	public void UnSelect()
	{
		BallData data = ballDatas_[curSelectBall];
		if( data.state == full)
		{
			return;
		}

		Destroy(data.curBallObj);
		data.curBallObj = NGUITools.AddChild(data.curBallTrans, normal);
	}
	
	/// <summary>
	/// isAnim_ blocks a second call while an effect runs. data is the ball selected before this
	/// call. At the same level, a newly full ball gets the full effect and selection moves to
	/// ballId; otherwise the fumoAffect plays. When the level has changed, the balls speed up, a
	/// sound plays and AddAffect rebuilds them later.
	/// </summary>
	public void OnFuMo(ArtifactInfo info ,int ballId)
	{	
		if(isAnim_)
		{
			return;
		}
		isAnim_ = true;
		
		BallData data = ballDatas_[curSelectBall];
		if(curArtLevel_ == info.GetLevel())
		{
			if(IsExpFull(info,curSelectBall))
			{
				fullAffect(data);
				Selected(ballId);
			}
			else
			{
				affectObj_ = NGUITools.AddChild(data.curBallTrans, fumoAffect);
			}
			StartCoroutine(DestroyAffect(info));
		}
		else
		{
			isUpgrade_ = true;
			fullAffect(data);
			ReSetBallSpeed(this.animSpeed);
			curSelectBall = ballId;
			AudioManager.GetInstance().PlaySound(audioClip);
			StartCoroutine(AddAffect(info));
		}
		
	}
	
	/// <summary>
	/// After waitTime it rebuilds only if the level still differs from curArtLevel_. Both busy
	/// flags are cleared either way.
	/// </summary>
	private IEnumerator AddAffect(ArtifactInfo info)
	{
		yield return new WaitForSeconds(waitTime);
		if(curArtLevel_ != info.GetLevel())
		{
			Debug.Log( curArtLevel_ );
			
			UpGradeAffect();
			sparks.SetActive(true);
			
			//affect ball
			RefreshBall(info, curSelectBall);
			
			ReSetBallSpeed(animSpeed_);
			
			curArtLevel_ = info.GetLevel();
		}
		isAnim_ = false;
		isUpgrade_ = false;
		
		if( affects_ != null)
		{
			StartCoroutine(DestrotUpGradeAffect());
		}
		
	}
	
	/// <summary>
	/// Captures affectObj_ before waiting, so a newer effect assigned meanwhile is not the one
	/// destroyed. isAnim_ clears at once, so the next OnFuMo may start before this effect is
	/// removed.
	/// </summary>
	private IEnumerator DestroyAffect(ArtifactInfo info)
	{
		GameObject fumoObj = affectObj_;
		isAnim_ = false;
		yield return new WaitForSeconds(1f);
		Destroy(fumoObj);
	}
	
	private IEnumerator DestrotUpGradeAffect()
	{
		yield return new WaitForSeconds(waitTime);
		
		foreach(GameObject affe in affects_)
		{
			Destroy(affe);
			
			// Runs inside the loop, so sparks stays active when affects_ is empty.
			sparks.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reactivates hidden balls and staggers their animation. With 7 balls and a 3.5 s clip the
	/// offset is 0.5 s, so ball 3 starts at 1.0 s. Each ball's state is then recomputed and its
	/// visual rebuilt.
	/// </summary>
	public void RefreshBall(ArtifactInfo info ,int ballId)
	{

		for(int count = 1; count <= ballDatas_.Count; count++)
		{
			BallData data = ballDatas_[count];
			if(!data.curBallTrans.active) 
			{
				data.curBallTrans.SetActive(true);
				
				float timeOffset = data.curBallTrans.animation["energyball"].length / ballDatas_.Count;
				data.curBallTrans.animation["energyball"].time = (count - 1) * timeOffset;
			}
			curSelectBall = ballId; 
			
			SetData(count, data,info);
			
			Destroy(data.curBallObj);
			
			ballDatas_[count] = data;
			
			
			ShowBall(data);
		}
	}
	
	public bool IsAnim()
	{
		return isAnim_;
	}
	
	public bool GetIsUpGrade()
	{
		return isUpgrade_;
	}
	
	/// <summary>
	/// Only hides balls that have a visual; nothing is destroyed, and RefreshBall reactivates them.
	/// </summary>
	public void DestroyAllBall()
	{
		for(int count = 1; count <= ballDatas_.Count; count++)
		{
			BallData data = ballDatas_[count];
			if(data.curBallObj == null)
			{
				continue;
			}
			data.curBallTrans.SetActive(false);
		}
	}
	// Use this for initialization
	void Start () {	
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Adds an affect child, tracked in affectObj_, and replaces the visual with the full prefab,
	/// marking the ball full.
	/// </summary>
	private void fullAffect(BallData data)
	{
		affectObj_ = NGUITools.AddChild(data.curBallTrans, affect);
		Destroy(data.curBallObj);
		data.state = full;
		data.curBallObj = NGUITools.AddChild(data.curBallTrans, full);
	}
	
	private void UpGradeAffect()
	{
		for(int count = 1; count < ballDatas_.Count + 1; count++)
		{
			BallData data = ballDatas_[count];
			data.upAffectObj = NGUITools.AddChild(data.curBallTrans, affect);
			affects_.Add(data.upAffectObj);
		}
	}
	
	/// <summary>
	/// Sets the playback speed of each ball's "energyball" animation state.
	/// </summary>
	private void ReSetBallSpeed(float speed)
	{
		for(int count = 1; count < ballDatas_.Count + 1; count++)
		{
			BallData data = ballDatas_[count];
			data.curBallTrans.animation["energyball"].speed = speed;
		}
	}
	
	
}
