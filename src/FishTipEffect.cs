/*
 * Plays a coin-gain effect on its own GameObject: after Init stores the score, Start plays a
 * sound, spawns a score label at the current position, waits delayTime, then runs a HOTween
 * sequence that lifts the object by raiseOffset in local space and flies it to targetVec in world
 * space. When the sequence completes, Finish marks it done and destroys the object, which callers
 * can poll through IsFinish.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class FishTipEffect : MonoBehaviour
{
    public Vector3 targetVec;
    
    public float time = 0.7f;
    
    public Vector3 raiseOffset = new Vector3();
    
    public float raiseTime = 0.2f;
    
    public float delayTime = 0.7f;
    
    public GameObject preCoinTxtTip;

	public AudioClip coinSound;

    private bool isFinish_ = false;

    private int scoreAdd_;

    /// <summary>
    /// Must be called before Start runs, right after instantiation, or the label shows 0.
    /// </summary>
    public void Init(int scoreAdd)
    {
        scoreAdd_ = scoreAdd;
    }
	
	public void Start()
	{
		this.isFinish_ = false;
		this.StartCoroutine(this.PlayAnim());
	}
	
    public IEnumerator PlayAnim()
    {
		AudioManager.GetInstance().PlaySound(coinSound);
		GameObject coinTipObject = HTUtility.BuildPrefab(this.preCoinTxtTip, FishManager.GetInstance().GetToolHolder());
		coinTipObject.transform.position = this.transform.position;
		
		NGUIUtility.SetLabelText(this.scoreAdd_.ToString(), coinTipObject.transform.GetChild(0));
		
        // With the defaults the object is destroyed about 0.7 + 0.2 + 0.7 = 1.6 seconds after
        // Start.
        yield return new WaitForSeconds(this.delayTime);

        Vector3 raiseTargetPos = this.transform.localPosition + this.raiseOffset;
		
		Sequence playAction = new Sequence(
			new SequenceParms()
			.OnComplete(this.Finish)
			);
		
		playAction.Append(HOTween.To(transform, this.raiseTime, 
			new TweenParms()
			.Prop("localPosition", raiseTargetPos)));
        
		playAction.Append(HOTween.To(transform, this.time, 
			new TweenParms()
			.Prop("position", this.targetVec)));
		playAction.Play();
    }

    public bool IsFinish()
    {
        return this.isFinish_;
    }

    public void Finish()
    {
        this.isFinish_ = true;
        GameObject.Destroy(this.gameObject);
    }
}
