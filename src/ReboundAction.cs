/*
 * Triggers the battle's crit shock when the skill plays, after delayTime seconds if that exceeds
 * 0.1, otherwise at once.
 */
using System.Collections;

public class ReboundAction : SkillAction
{

	//躲避时间
	public float delayTime;

	protected override void Play()
	{
		base.Play();
		if (delayTime > 0.1f)
			StartCoroutine(PlayImpl());
		else
			BattleManager.GetInstance().PlayCritShock();
	}

	IEnumerator PlayImpl()
	{
		yield return new UnityEngine.WaitForSeconds(delayTime);

		BattleManager.GetInstance().PlayCritShock();
	}
}
