/*
 * Plays the treasure-hunt reveal as one coroutine. It hides the story path, the button and the
 * knife, then builds a random path from one of the path templates. The flash light shrinks at the
 * path start, the target appears at the path end, and the light moves along the path. After that
 * the light lifts, the knife animation plays, and the light settles back. Each step waits for the
 * length of its tween instead of using tween callbacks. isAnim stays set for the whole run, so
 * callers can poll IsFinish.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TreasureAnim : MonoBehaviour
{
    public GameObject storyPathObj;
    public GameObject btnObj;
    public Transform targetTrans;
    public Animation knifeMover;
    public Vector3 flashLightMaxSize;
    public float flashShrinkTime;
    public Transform flashLightTrans;
    public Vector3 flashLightUpOffset;
    public float flashLightUpTime;
    public float flashLightWaitTime;
    public float flashLightFocusTime;
    public UIPathParam[] paths;
    public float timePerNode;

    private Vector3 maskOriginScale;
    private bool isAnim;

    public void DoAnim()
    {
        StartCoroutine(DoAnimImpl());
    }

    IEnumerator DoAnimImpl()
    {
        isAnim = true;
        storyPathObj.SetActive(false);
        btnObj.SetActive(false);
        knifeMover.gameObject.SetActive(false);

        // One template is picked at random; the integer Range excludes its upper bound, so every
        // index is possible. A copy is built under this transform and hidden once its path has
        // been read.
        UIPathParam selectPathParam = UIPathParam.Create(
            paths[Random.Range(0, paths.Length)], transform);
        Vector3[] path = selectPathParam.GetPath(transform.position.z);
        selectPathParam.gameObject.SetActive(false);
        targetTrans.position = path[path.Length - 1];
        targetTrans.gameObject.SetActive(false);

        flashLightTrans.position = path[0];
        Vector3 originScale = flashLightTrans.localScale;
        flashLightTrans.localScale = flashLightMaxSize;
        HOTween.To(flashLightTrans, flashShrinkTime, 
            new TweenParms().Prop("localScale", originScale)).Play();
        yield return new WaitForSeconds(flashShrinkTime);

        targetTrans.gameObject.SetActive(true);

        // Travel time grows with the node count: 5 nodes at a timePerNode of 0.2 take 1 second.
        Hashtable hashParams = iTween.Hash("path", path,
            "time", timePerNode * path.Length, "easetype", "linear");
        iTween.MoveTo(flashLightTrans.gameObject, hashParams);
        yield return new WaitForSeconds(timePerNode * path.Length);

        // When the path ends, a 0.1 second tween snaps the light onto the target's local position.
        HOTween.To(flashLightTrans, 0.1f,
            new TweenParms().Prop("localPosition", targetTrans.localPosition)).Play();
        yield return new WaitForSeconds(0.1f);

        Vector3 originPos = flashLightTrans.localPosition;
        Debug.Log("pos is " + originPos);
        // The true argument makes the offset relative, so the light rises by flashLightUpOffset
        // from its current position.
        HOTween.To(flashLightTrans, flashLightUpTime,
            new TweenParms().Prop("localPosition", flashLightUpOffset, true)).Play();

        knifeMover.gameObject.SetActive(true);
        // The knife starts after flashLightWaitTime, and the second wait completes the rise, so
        // the two waits together last flashLightUpTime.
        yield return new WaitForSeconds(flashLightWaitTime);
        knifeMover.Play();
        yield return new WaitForSeconds(flashLightUpTime - flashLightWaitTime);

        HOTween.To(flashLightTrans, flashLightFocusTime,
            new TweenParms().Prop("localPosition", originPos)).Play();
        // The extra flashLightWaitTime after the return tween holds the final pose before IsFinish
        // turns true.
        yield return new WaitForSeconds(flashLightFocusTime + flashLightWaitTime);

        isAnim = false;
    }

    public bool IsFinish()
    {
        return !isAnim;
    }
}
