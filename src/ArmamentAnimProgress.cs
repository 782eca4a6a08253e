/*
 * Animates one slider around a target value. SetStardardValue kills any running tween and starts a
 * move to the target times a random factor. Each finished tween starts the next through
 * OnComplete, so the bar keeps jittering until a new value or NoProgress kills the chain.
 * upperTime times the first move and shakeTime the later ones.
 */
using UnityEngine;
using Holoville.HOTween;

public class ArmamentAnimProgress : MonoBehaviour {
  public Vector2 shakeRange;
  public float shakeTime;
  public float upperTime;
  public UISlider progress;
  public GameObject fireBg;

  private float standardValue_ = 0.0f;
  private Tweener curTweener_ = null;

  public void SetStardardValue(float standardValue) {
    if (null != curTweener_)
      curTweener_.Kill();
    fireBg.SetActive(true);
    standardValue_ = standardValue;
    LauchNewShake(upperTime);
  }

  public void NoProgress() {
    if (null != curTweener_)
      curTweener_.Kill();
    // The kill above stops the shake chain first, then the bar and its sprite fade to zero.
    curTweener_ = HOTween.To(progress, upperTime, 
                          new TweenParms().Prop("sliderValue", 0));
    curTweener_.Play();
    UISprite sprite = progress.foreground.GetComponent<UISprite>();
    HOTween.To(sprite, upperTime, new TweenParms().Prop("alpha", 0)).Play();
    standardValue_ = 0.0f;
    fireBg.SetActive(false);
  }

  private void LanchNormalShake() {
    LauchNewShake(shakeTime);
  }

  private void LauchNewShake(float curShakeTime) {
    UISprite sprite = progress.foreground.GetComponent<UISprite>();
    sprite.alpha = 1.0f;
    // For example, a standard value of 0.6 with a factor of 0.9 targets 0.54.
    float value = standardValue_ * Random.Range(shakeRange.x, shakeRange.y);
    curTweener_ = HOTween.To(progress, curShakeTime, new TweenParms()
                             .Prop("sliderValue", value)
                             .OnComplete(LanchNormalShake));
    curTweener_.Play();
  }
}
