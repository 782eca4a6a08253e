/*
 * Animates lamp objects in one of two patterns chosen by slotType. For the shine type, DelaySwitch
 * alternates the blue and yellow groups every time seconds. Otherwise DelayNextOpen walks a lit
 * window of openCount lamps through curLights_ and calls finishCallback_ when it reaches the end.
 * Each StartAnim bumps animCount_, and every coroutine exits once that counter changes or isAnim_
 * goes false, so a restart retires the earlier loop. StartLightsAnim stops the lamps, applies a
 * LightParam and restarts.
 */
using UnityEngine;
using System.Collections;

public class SlotLight : MonoBehaviour
{

	public GameObject[] lights;
	public float time = 1;
	public int openCount = 3;
	public float delayTime = 0;
    public SlotLightType slotType = SlotLightType.shine;
    public bool isAnim_ = false;
    private int animCount_ = 0;
    private int nextOpenIndex_ = 0;

    public GameObject[] blueLights;
    public GameObject[] yellowLights;

    private GameObject[] curLights_;
    private GameObject[] curCloseLights_;
    private UIEventListener.VoidDelegate finishCallback_;

    IEnumerator DelaySwitch()
    {
        // Starts with blue lit and yellow dark, replacing whatever ReadyCandidate put in
        // curLights_.
        nextOpenIndex_ = 0;
        curLights_ = blueLights;
        curCloseLights_ = yellowLights;
        // Captures the generation number before the delay so a restart or stop ends older
        // coroutines on their next step.
        int animCount = animCount_;
        yield return new WaitForSeconds(delayTime);
        while (isAnim_ && animCount == animCount_)
        {
            foreach (GameObject light in curLights_)
            {
                light.SetActive(true);
            }
            foreach (GameObject closeLight in curCloseLights_)
            {
                closeLight.SetActive(false);
            }

            // Swapping the arrays makes the next pass light the group that was just turned off.
            GameObject[] tempLights = curLights_;
            curLights_ = curCloseLights_;
            curCloseLights_ = tempLights;
            yield return new WaitForSeconds(time);
        }
    }

    IEnumerator DelayNextOpen()
    {
        int animCount = animCount_;
        yield return new WaitForSeconds(delayTime);
        while (isAnim_ && animCount == animCount_)
        {
            // Turns off the lamp openCount steps behind the one being lit, keeping a window of lit
            // lamps; with openCount 3, lighting lamp 5 turns off lamp 2. Null entries are skipped.
            if (curLights_[GetUnlitIndex()] != null)
            {
                curLights_[GetUnlitIndex()].SetActive(false);
            }
            if (curLights_[nextOpenIndex_] != null)
            {
                curLights_[nextOpenIndex_].SetActive(true);
            }
            
            // The callback fires each time the last position in curLights_ is lit, so once per
            // pass.
            if (nextOpenIndex_ >= curLights_.Length - 1 && finishCallback_ != null)
            {
                finishCallback_(gameObject);
            }
            nextOpenIndex_ = (nextOpenIndex_ + 1) % curLights_.Length;
            yield return new WaitForSeconds(time);
        }
    }

    public void ResetIndex()
    {
        nextOpenIndex_ = 0;
    }

    /// <summary>
    /// Clearing isAnim_ makes running coroutines exit when they next wake. All three lamp groups
    /// are switched off and the callback is dropped.
    /// </summary>
    public void StopAnim()
    {
        isAnim_ = false;
        finishCallback_ = null;
        foreach (GameObject light in lights)
        {
            light.SetActive(false);
        }
        foreach (GameObject light in blueLights)
        {
            light.SetActive(false);
        }
        foreach (GameObject light in yellowLights)
        {
            light.SetActive(false);
        }
    }

    public void StartAnim()
    {
        isAnim_ = true;
        animCount_++;
        CalRealIndex();
        ReadyCandidate();
        if (slotType == SlotLightType.shine)
        {
            StartCoroutine(DelaySwitch());
        } else {
            StartCoroutine(DelayNextOpen());
        }
    }

    public void StartLightsAnim(LightParam animParam, UIEventListener.VoidDelegate finishCallback)
    {
        StopAnim();
        delayTime = animParam.delayTime;
        time = animParam.time;
        openCount = animParam.openCount;
        slotType = animParam.slotType;
        finishCallback_ = finishCallback;
        StartAnim();
    }

    /// <summary>
    /// For the shine type, builds the lamps in forward order, then reversed, then openCount null
    /// slots. Four lamps with openCount 2 give 0,1,2,3,3,2,1,0,null,null.
    /// </summary>
    private void ReadyCandidate()
    {
        int i = 0;
        if (slotType == SlotLightType.shine)
        {
            curLights_ = new GameObject[lights.Length * 2 + openCount];
            for (i = 0; i < lights.Length; i++)
            {
                curLights_[i] = lights[i];
            }
            for (i = 0; i < lights.Length; i++)
            {
                curLights_[lights.Length + i] = lights[lights.Length - i - 1];
            }
            for (i = 0; i < openCount; i++)
            {
                curLights_[lights.Length * 2 + i] = null;
            }
        }
        else if (slotType == SlotLightType.loop)
        {
            curLights_ = new GameObject[lights.Length];
            for (i = 0; i < lights.Length; i++)
            {
                curLights_[i] = lights[i];
            }
        }
    }

    /// <summary>
    /// Folds a saved position into the first lights.Length range. With 4 lamps, 5 mirrors to 2
    /// (8-5-1), and 8 or more resets to 0.
    /// </summary>
    private void CalRealIndex()
    {
        if (nextOpenIndex_ >= lights.Length * 2)
        {
            nextOpenIndex_ = 0;
        }
        else if (nextOpenIndex_ >= lights.Length)
        {
            nextOpenIndex_ = (lights.Length * 2 ) - nextOpenIndex_ - 1;
        }
    }

    /// <summary>
    /// Wraps by lights.Length: with 8 lamps, openCount 3 and next index 1, the result is 1-3+8 = 6.
    /// </summary>
    private int GetUnlitIndex()
    {
        int index = nextOpenIndex_ - openCount;
        if (index < 0)
        {
            index = lights.Length + index;
        } 
        return index;
    }
}
