/// <summary>
/// The calls an implementer answers: one per BattleEvent kind (cast, instance, buff play, mount,
/// unmount), plus die, destroy, pause and a finish check.
/// </summary>
public interface BattlePerformer
{
	void Cast(BattleEvent battleEvent);

	void Instance(BattleEvent battleEvent);

	void PlayBuff(BattleEvent battleEvent);

	void MountBuff(BattleEvent battleEvent);

	void UnmountBuff(BattleEvent battleEvent);

	void Die();

	void Destroy();

	void Pause(bool isPause);

	bool IsPerformFinish();

	void OnEventFinish();
}
