/*
 * Switches between sets of SlotLight animations for the machine's idle, spinning and reward
 * states. Each Start method stops every light recorded in curSlotLights_, then starts the lights
 * of its LightParam set and records them. The big-reward sequence runs rotatingAnimParam until its
 * finish callback has fired circleCount times, then hands over to the shining set. The shining set
 * keeps IsRewardAniming true for lastingShineTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlotLightController : MonoBehaviour
{
    public LightParam[] noSpinAnimParams;
    public LightParam[] spiningAnimParams;
    public LightParam[] shiningAnimParams;
    public LightParam rotatingAnimParam;
    private List<LightParam> curSlotLights_ = new List<LightParam>();

    public float lastingShineTime = 3;
    public int circleCount = 2;
    private bool isRewardAniming_ = false;
    private float finishTime_;

    public void StartNormal()
    {
        StopPrevLights();
        foreach (LightParam animParam in noSpinAnimParams)
        {
            animParam.slotLight.StartLightsAnim(animParam, null);
            curSlotLights_.Add(animParam);
        }
    }

    public void StartSpining()
    {
        StopPrevLights();

        foreach (LightParam animParam in spiningAnimParams)
        {
            animParam.slotLight.StartLightsAnim(animParam, null);
            curSlotLights_.Add(animParam);
        }
    }

    private int curCount_;
    public void StartBigRewardAnim()
    {
        StopPrevLights();
        curCount_ = 0;
        rotatingAnimParam.slotLight.ResetIndex();
        // The rotating light calls NextBigRewardAnim each time it reaches the end of its sequence.
        rotatingAnimParam.slotLight.StartLightsAnim(rotatingAnimParam, NextBigRewardAnim);
        curSlotLights_.Add(rotatingAnimParam);

        isRewardAniming_ = true;
    }

    private void NextBigRewardAnim(GameObject go)
    {
        curCount_++;
        // With circleCount 2, the shining set starts after the second pass. Its StopPrevLights
        // call stops the rotating light and clears that light's callback.
        if (curCount_ >= circleCount)
        {
            StartRewardAnim();
        }
    }

    public void StartRewardAnim()
    {
        StopPrevLights();

        foreach (LightParam animParam in shiningAnimParams)
        {
            animParam.slotLight.StartLightsAnim(animParam, null);
            curSlotLights_.Add(animParam);
        }

        isRewardAniming_ = true;
        finishTime_ = lastingShineTime;
        // The flag set above is cleared by this coroutine after finishTime_ seconds.
        StartCoroutine(DelayFinishAnim());
    }

    public IEnumerator DelayFinishAnim()
    {
        yield return new WaitForSeconds(finishTime_);
        isRewardAniming_ = false;
    }

    public bool IsRewardAniming()
    {
        return isRewardAniming_;
    }

    public void StopPrevLights()
    {
        foreach (LightParam animParam in curSlotLights_)
        {
            animParam.slotLight.StopAnim();
        }
        curSlotLights_.Clear();
    }
}
