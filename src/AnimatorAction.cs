/*
 * Fires the named Animator trigger on the casting ship's real ship object when played.
 */
using UnityEngine;

public class AnimatorAction : SkillAction{
	
	public string triggleName;
	protected override void Play(){
		castShip_.GetRealShip().GetComponent<Animator>().SetTrigger(triggleName);
	}
}
