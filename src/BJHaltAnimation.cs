/*
 * Restarts actualAnim from its beginning every time seconds through a coroutine that reschedules
 * itself after each attempt; while isStop is true the restart is skipped, but the timer keeps
 * running.
 */
using UnityEngine;
using System.Collections;

public class BJHaltAnimation : MonoBehaviour
{
    public AnimationClip actualAnim;
    public bool isStop = false;
    public float time = 2;

    public void Start()
    {
        StartCoroutine(WaitAnim());
    }

    private void AnimImpl()
    {
        if(!isStop)
        {
            animation.Rewind(actualAnim.name);
            animation.Play(actualAnim.name);
        }

        StartCoroutine(WaitAnim());
    }

    System.Collections.IEnumerator WaitAnim()
    {
        yield return new WaitForSeconds(time);
        AnimImpl();
    }
}
