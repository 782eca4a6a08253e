/*
 * Plays a HOTween color tween on each widget, starting from fromColor_ and easing to the widget's
 * own color, and keeps the tweens and original colors so StopAnimation can kill them and restore
 * the colors. Only one run is active at a time: PlayAnimation does nothing until StopAnimation
 * clears the tween array, which OnDisable also does.
 */
using UnityEngine;
using Holoville.HOTween;


public class ColorAnimation : MonoBehaviour {
    public UIWidget[] widgets_;
    public float time_;
    public EaseType easeType_;
    public LoopType loopType_;
    public bool isLoop_;
    public Color fromColor_;

    public bool isAlphaAnim_ = true;
    public bool isRevertToOriginColor_ = true;

    private Color[] originColors_;
    private Tweener[] aliveTweens_;


    public void PlayAnimation() {
       if(!IsFinish())
         return;
       originColors_ = new Color[widgets_.Length];
       aliveTweens_ = new Tweener[widgets_.Length];
       int index = 0;
       foreach(UIWidget widget in widgets_) {
           originColors_[index] = widget.color;
           Color fromColor = fromColor_;
           // In alpha mode only the alpha of fromColor_ is used, so a widget fades in while
           // keeping its own RGB.
           if(isAlphaAnim_) {
               fromColor = widget.color;
               fromColor.a = fromColor_.a;
           }
           // A loop count of -1 repeats forever; otherwise the tween plays once.
           aliveTweens_[index] = HOTween.From(widget, time_, new TweenParms().Prop("color", fromColor).Ease(easeType_).Loops(isLoop_ ? -1 : 1, loopType_));
           aliveTweens_[index++].Play();
       }
    }

    public bool IsFinish(){
        return aliveTweens_ == null;
    }

    public void StopAnimation() {
        int index = 0;

        foreach(UIWidget widget in widgets_) {
            aliveTweens_[index].Kill();
            if(!isRevertToOriginColor_){
                index++;
                continue;
            }
            widget.color = originColors_[index++];
        }
        aliveTweens_ = null;
        originColors_ = null;
    }

    public void OnDisable() {
        if(!IsFinish())
            StopAnimation();
    }
}
