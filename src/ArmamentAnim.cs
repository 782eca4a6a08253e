/*
 * Drives the reinforce effect: a row of progress bars, a set of particle systems, a rotating
 * circle frame and a spark sprite. Start builds the bars and records the resting particle rate and
 * circle scale. PlayAnimation and PlayFailAnimation are coroutines that restore the values Start
 * captured, so they rely on it having run. Each run first speeds the circle up, then plays a
 * success or fail sequence and slows it back down. Every run takes a new animId and checks it
 * after each wait, so a run replaced by a newer call stops without touching anything. StopAnim
 * kills the tweens and restores resting values, and IsFinishAnim reports the isAnim_ flag.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ArmamentAnim : MonoBehaviour {
  public GameObject preProgressObj;
  public UIGrid uiGrid;
  public int progressCount = 0;
  public Vector2 lowProgress;
  public Vector2 highProgress;
  public ParticleSystem[] particles = null;
  public float highEmissionRate;
  public Transform circleFrame = null;
  public AnimationCurve rotateCurve = null;
  public AnimationCurve failCurve = null;
  public float speedUpTime;
  public float circleDisappearTime;
  public float delayDisappear;
  public float circleShrinkRate = 0.35f;
  public UISprite sparkFireSprite;
  public LoopType sparkFireLoopType;
  public float sparkTime;
  public float sparkAlpha;

  /// <summary>
  /// Filled once in Start; SetProgressesRate and SetNoProgress iterate it to drive every bar
  /// together.
  /// </summary>
  private System.Collections.Generic.List<ArmamentAnimProgress> progresses_ 
      = new System.Collections.Generic.List<ArmamentAnimProgress>();
  private bool isAnim_ = false;
  private float lowEmissionRate_ = 0.0f;
  private Vector3 circleScale_ = Vector3.zero;
  /// <summary>
  /// Before Start, circleScale_ is still Vector3.zero, so StopAnim only resets the frame's scale
  /// once this is set; otherwise it would collapse the frame to nothing.
  /// </summary>
  private bool isStart_ = false;
  private Tweener sparkFireTween_ = null;
  public void Start () {
    for (int i = 0; i < progressCount; ++i) {
      GameObject obj = HTUtility.BuildPrefab(preProgressObj, uiGrid.transform);
      ArmamentAnimProgress progress = obj.GetComponent<ArmamentAnimProgress>();
      progress.SetStardardValue(Random.Range(lowProgress.x, lowProgress.y));
      progresses_.Add(progress);
    }
    uiGrid.Reposition();
    lowEmissionRate_ = particles[0].emissionRate;
    circleScale_ = circleFrame.localScale;
    isAnim_ = false;
    isStart_ = true;
	}
  /// <summary>
  /// Incremented by each Play call; running coroutines compare their captured copy against it and
  /// exit once it has moved on.
  /// </summary>
  private int animId = 0;
  public IEnumerator PlayAnimation() {
    // StopAnim kills the old run's tweens and restores resting values, and the increment below
    // makes the old coroutine exit at its next id check.
    if (isAnim_) {
      StopAnim();
    }
    isAnim_ = true;
    int curAnimId = ++animId;
    yield return StartCoroutine(SpeedupRotate(curAnimId));
    if (curAnimId != animId)
      yield break;
    // Shrinks the frame to a fraction of its resting scale, e.g. 0.35 * (1,1,1) gives
    // (0.35,0.35,0.35).
    HOTween.To(
                   circleFrame,
                   circleDisappearTime,
                   new TweenParms().Prop(
                       "localScale", 
                       circleShrinkRate * circleScale_)).Play();
    SetProgressesRate(highProgress);
    SetParticeRate(highEmissionRate);
    // Loops(-1) repeats the alpha tween indefinitely, so the tween is kept here to be killed once
    // the sequence ends.
    sparkFireTween_ = HOTween.To(
        sparkFireSprite,
        sparkTime,
        new TweenParms()
        .Prop("color", new Color(1.0f, 1.0f, 1.0f, sparkAlpha))
        .Loops(-1, sparkFireLoopType));
    sparkFireTween_.Play();
    
    // The wait covers the shrink tween plus the extra delay before the frame grows back.
    yield return new WaitForSeconds(circleDisappearTime + delayDisappear);
    if (curAnimId != animId)
      yield break;
    HOTween.To(circleFrame, 
                   circleDisappearTime,
                   new TweenParms().Prop(
                       "localScale", circleScale_)).Play();
    yield return new WaitForSeconds(circleDisappearTime);
    if (curAnimId != animId)
      yield break;
    SetParticeRate(lowEmissionRate_);
    SetProgressesRate(lowProgress);
    // The looping tween is killed first so it does not keep setting the colour while the fade to
    // alpha 0 runs.
    sparkFireTween_.Kill();
    sparkFireTween_ = null;
    HOTween.To(sparkFireSprite, sparkTime, new TweenParms()
               .Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)))
    .Play();
    yield return StartCoroutine(SpeedUpRevert(rotateCurve, curAnimId));
    if (curAnimId != animId)
      yield break;
    isAnim_ = false;
  }
  public IEnumerator PlayFailAnimation() {
    if (isAnim_) {
      StopAnim();
    }
    isAnim_ = true;
    int curAnimId = ++animId;
    yield return StartCoroutine(SpeedupRotate(curAnimId));
    if (curAnimId != animId)
      yield break;
    // On failure the bars drop to zero and particles stop, then the slowdown follows failCurve
    // instead of rotateCurve.
    SetNoProgress();
    SetParticeRate(0.0f);
    yield return StartCoroutine(SpeedUpRevert(failCurve, curAnimId));
    if (curAnimId != animId)
      yield break;
    SetProgressesRate(lowProgress);
    SetParticeRate(lowEmissionRate_);
    isAnim_ = false;
  }
  public bool IsFinishAnim() {
    return !isAnim_;
  }
  public void StopAnim() {
    // Kills tweens by target, which covers the spark loop and both circle scale tweens.
    HOTween.Kill(gameObject);
    HOTween.Kill(sparkFireSprite);
    HOTween.Kill(circleFrame);
    SetProgressesRate(lowProgress);
    SetParticeRate(lowEmissionRate_);
    sparkFireSprite.alpha = 0.0f;
    if (isStart_) {
      circleFrame.localScale = circleScale_;
    } 
    sparkFireTween_ = null;
    isAnim_ = false;
  }

	/// <summary>
	/// Sets the frame's z angle to twice rotateCurve at the elapsed time, e.g. a curve value of 90
	/// at 0.5 s gives 180 degrees. It runs for speedUpTime seconds, or until animId changes.
	/// </summary>
	private IEnumerator SpeedupRotate(int curAnimId) {
    float currentTime = 0.0f;
    float startTime = Time.time;
    yield return 1;
    while(currentTime < speedUpTime && curAnimId == animId) {
      currentTime = Time.time - startTime;
      Vector3 angle = circleFrame.localEulerAngles;
      angle.z = rotateCurve.Evaluate(currentTime) * 2.0f;
      circleFrame.localEulerAngles = angle;
      yield return 1;
    }
  }

  /// <summary>
  /// Plays the given curve backwards from speedUpTime down to zero. The last frame may sample a
  /// slightly negative time.
  /// </summary>
  private IEnumerator 
  SpeedUpRevert(AnimationCurve revertCurve, int curAnimId) {
    float currentTime = speedUpTime;
    float startTime = Time.time;
    yield return 1;
    while(currentTime > 0.0f && curAnimId == animId) {
      currentTime = speedUpTime - (Time.time - startTime);
      Vector3 angle = circleFrame.localEulerAngles;
      angle.z = revertCurve.Evaluate(currentTime) * 2.0f;
      circleFrame.localEulerAngles = angle;
      yield return 1;
    }
  }

  private void SetNoProgress() {
    foreach(ArmamentAnimProgress progress in progresses_) {
      progress.NoProgress();
    }
  }

  /// <summary>
  /// Each bar gets its own random target in [range.x, range.y], so bars do not move in lockstep.
  /// </summary>
  private void SetProgressesRate(Vector2 range) {
    foreach(ArmamentAnimProgress progress in progresses_) {
      progress.SetStardardValue(Random.Range(range.x, range.y));
    }
  }
  /// <summary>
  /// particles must be non-empty, since Start reads particles[0] as the resting rate.
  /// </summary>
  private void SetParticeRate(float rate) {
    foreach(ParticleSystem particle in particles) {
      particle.emissionRate = rate;
    }
  }
}
