/*
 * Flickers between two cameras. Play starts a coroutine that toggles normalCamera_ every
 * flickerInterval_ seconds while keeping flickerCamera_ on. Once more than playTime_ seconds have
 * passed, it turns flickerCamera_ off and leaves normalCamera_ alone enabled. A Play call during a
 * run resets startTime_ before the isPlay_ check, which extends the run instead of starting a
 * second coroutine.
 */
using UnityEngine;
using System.Collections;

public class FlickerAnimation : MonoBehaviour
{
    public Camera normalCamera_;
    public Camera flickerCamera_;

    public float flickerInterval_ = 1.0f;
    public float playTime_ = 0.0f;

    float startTime_ = 0.0f;

    bool isPlay_ = false;

    public FlickerAnimation()
    {
    }

    public void Play()
    {
        startTime_ = Time.time;
        if (isPlay_ == true)
        {
            return;
        }

        isPlay_ = true;
        StartCoroutine(FlickerImpl());
    }

    IEnumerator FlickerImpl()
    {
        while (isPlay_)
        {
            normalCamera_.enabled = !normalCamera_.enabled;
            flickerCamera_.enabled = true;

            // With playTime_ 0 this fails in the starting frame (0 > 0 is false), so one interval
            // passes before the cameras are restored.
            if (Time.time - startTime_ > playTime_)
            {
                isPlay_ = false;
				flickerCamera_.enabled = false;
				normalCamera_.enabled = true;
                break;
            }
            yield return new WaitForSeconds(flickerInterval_);
        }
    }
}
