/*
 * Animates a side box with HOTween. ScaleTo records the starting positions, hides the listed
 * labels, slides a wheel and the box to their target points, collapses the box horizontally and
 * spins another wheel. ScaleFrom plays the reverse back to the recorded positions and shows the
 * labels again once the animation ends, so it relies on ScaleTo having run first.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

using System.Collections;

public class BaseUIBoxExtend : MonoBehaviour {

    public GameObject rightWheelObj;
    public GameObject boxRightWheelObj;
    public GameObject boxRightWheelPointObj;
    public GameObject boxRightObj;
    public GameObject boxRightPointObj;
    public GameObject[] hideLabelObj;

    private bool isScale_ = true;

    /// <summary>
    /// Set only in ScaleTo; until then they hold Vector3.zero.
    /// </summary>
    private Vector3 orginPos_;
    private Vector3 orginBoxRightPos_;


    private const string EASE_TYPE = "easeInOutCirc";
    private const float TIME = 0.6f;

    void Start() {
    }

    public void OnBoxExtend(){

    }

    private void ScaleTo() {
        orginPos_ = boxRightWheelObj.transform.position;
        orginBoxRightPos_ = boxRightObj.transform.position;
        HideLabels();

        HOTween.To(boxRightWheelObj.transform, TIME, new TweenParms().Prop("position", boxRightWheelPointObj.transform.position)).Play();
        Sequence seq = new Sequence();
        // The box's two steps run back to back, 0.4 s moving then 0.2 s shrinking x to 0, so
        // together they last TIME (0.6 s), matching the wheel's slide.
        seq.Append( HOTween.To(boxRightObj.transform, 0.4f, new TweenParms().Prop("position", boxRightPointObj.transform.position)));
        seq.Append( HOTween.To(boxRightObj.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0, 1, 1))));
        seq.Play();
        // From makes the wheel start at a z rotation of 720 degrees and turn back to its current
        // rotation over TIME.
        HOTween.From(rightWheelObj.transform, TIME, new TweenParms().Prop("rotation", new Vector3(0, 0, 720))).Play();
    }

    private void ScaleFrom() {
        StartCoroutine(ShowLabels(TIME));
        HOTween.To(boxRightWheelObj.transform, TIME, new TweenParms().Prop("position", orginPos_)).Play();
        Sequence seq = new Sequence();
        // Reverse order of ScaleTo: the box first regains full width in 0.2 s, then moves back in
        // 0.4 s.
        seq.Append( HOTween.To(boxRightObj.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1))));
        seq.Append( HOTween.To(boxRightObj.transform, 0.4f, new TweenParms().Prop("position", orginBoxRightPos_)));
        seq.Play();
        HOTween.From(rightWheelObj.transform, TIME, new TweenParms().Prop("rotation", new Vector3(0, 0, -720))).Play();
    }

    private void HideLabels() {
        for(int i = 0; i < hideLabelObj.Length; i++) {
            NGUITools.SetActive(hideLabelObj[i], false);
       }
    }

    /// <summary>
    /// Waits delta seconds before reactivating the labels; ScaleFrom passes TIME so they appear
    /// once the animations have finished.
    /// </summary>
    private IEnumerator ShowLabels(float delta) {
        yield return new WaitForSeconds(delta);
        for(int i = 0; i < hideLabelObj.Length; i++) {
            NGUITools.SetActive(hideLabelObj[i], true);
        }
    }
}
