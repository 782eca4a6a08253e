/*
 * Drives a slot wheel whose faces are SlotItemController objects spaced evenly around
 * rotateTransform's y axis. InitGame asks SlotInfo to give every face a slot id, paints the faces
 * and turns the wheel so a random icon faces front. StartGame picks a face showing the wanted id
 * and computes its target angle. Update then spins at constant speed for a random time from
 * time1Range, decelerates uniformly after SlowDown, and finally tweens to the exact target and
 * plays the selection sound. IsAnim reports whether either moving phase is still running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class SlotGroup
{
    /// <summary>
    /// One slot id together with every face index that shows it.
    /// </summary>
    public int slotId;
    public List<int> places = new List<int>();
}


public class SlotGroupController : MonoBehaviour
{
    private enum SlotAnimState{
        stop,
        start,
        slowdown
    }

    public SlotItemController[] slotItemControllers;
    private SlotGroup[] slotItems_;
    private SlotInfo slotInfo_;
    private SlotAnimState animState_ = SlotAnimState.stop;
    public float speed;
    public Vector2 time1Range;

    public float startDegree = 0;
    public float yCount = 0;
    public float curTime = 0;
    public float curSpeed = 0;
    public float time2 = 0;
    public float backTime3 = 0.2f;

    public EaseType backEaseType;
    public float targetDegree;
    public Transform rotateTransform;
    public float moreDegree;
    public AudioSource spiningAudio;
    public AudioClip selectedAudio;
    public void InitGame(SlotInfo slotInfo)
    {
        slotInfo_ = slotInfo;
        slotItems_ = slotInfo_.GenItemGroups(slotItemControllers.Length);

        for (int i = 0; i < slotItems_.Length; i++)
        {
            SlotGroup slotGroup = slotItems_[i];
            foreach (int place in slotGroup.places)
            {
                slotItemControllers[place].SetTexture(slotGroup.slotId);
            }
        }

        int targetPlace = FindTargetPlace(SlotManager.GetInstance().RanIcon());

        // 360 / Length is integer division before it becomes a float: 12 faces give 30 degrees,
        // but 7 faces give 51, not 51.43.
        float stepDegree = 360 / slotItemControllers.Length;
        // Turns the wheel to the middle of the chosen face; with 30-degree steps, face 2 sits at
        // -75 degrees.
        float curDegree = -stepDegree * targetPlace - stepDegree/2;
        rotateTransform.localEulerAngles = NGUIUtility.GetRefineVec(rotateTransform.localEulerAngles, Vector3Flag.y, curDegree);
    }

    private int targetPlace_ = 0;
    private float time1_ = 0;
    private float acce = 0;
    public void StartGame(int slotId)
    {
        targetPlace_ = FindTargetPlace(slotId);
        // The constant-speed phase lasts a random number of seconds between the two components of
        // time1Range.
        time1_ = UnityEngine.Random.Range(time1Range.x,time1Range.y);
        float stepDegree = 360/slotItemControllers.Length;
        targetDegree = -(stepDegree*targetPlace_) - stepDegree/2;
        RotateTo();
    }

    private int FindTargetPlace(int slotId)
    {
        int targetPlace = 0;
        for(int i=0;i<slotItems_.Length;i++){
            SlotGroup slotGroup = slotItems_[i];
            if (slotGroup.slotId == slotId)
            {
                // When several faces show the id, one is picked at random. If no group has the id,
                // face 0 is returned.
                targetPlace = slotGroup.places[UnityEngine.Random.Range(0,slotGroup.places.Count)];
                break;
            }
        }
        return targetPlace;
    }

    private bool isSlowDown = false;
    public bool IsAnim()
    {
        return animState_ != SlotAnimState.stop;
    }

    public void Update()
    {
        switch (animState_)
        {
            case SlotAnimState.start:
                // Spins at full speed until time1_ has elapsed, then SlowDown switches the state.
                // Time keeps counting in the same frame.
                if (curTime < time1_)
                {
                    Vector3 degree = rotateTransform.localEulerAngles;
                    degree.y += speed*Time.deltaTime;
                    rotateTransform.localEulerAngles = degree;
                }
                else
                    SlowDown();

                curTime += Time.deltaTime;
                break;
            case SlotAnimState.slowdown:
                if (curTime < time2)
                {
                    // Uses the average speed over the frame, v - a*dt/2, so the angle follows the
                    // exact curve of constant deceleration whatever the frame length.
                    float currentSpeed = curSpeed - acce * Time.deltaTime / 2;
                    Vector3 dedree = rotateTransform.localEulerAngles;
                    dedree.y += currentSpeed * Time.deltaTime;
                    rotateTransform.localEulerAngles = dedree;

                    yCount += currentSpeed * Time.deltaTime;

                    curSpeed -= acce * Time.deltaTime;
                    curTime += Time.deltaTime;
                } else {
                    Vector3 dedree = rotateTransform.localEulerAngles;
                    // A short tween over backTime3 seconds settles the wheel on the target angle
                    // plus a full turn. It covers any overshoot or shortfall left by the frame
                    // steps.
                    dedree.y = 360 + targetDegree;

                    HOTween.To(rotateTransform, backTime3, new TweenParms()
                        .Prop("localEulerAngles", dedree)
                        .Ease(backEaseType)).Play();
                    animState_ = SlotAnimState.stop;
                    spiningAudio.Stop();
                    AudioManager.GetInstance().PlaySound(selectedAudio);
                }
                break;
        }
    }

    public void SlowDown()
    {
        animState_ = SlotAnimState.slowdown;
        curTime = 0.0f;
        startDegree = rotateTransform.localEulerAngles.y;

        // Distance still to travel: one turn back plus the target and moreDegree, measured from
        // the current angle.
        float yTargetCount = -360 + targetDegree - moreDegree - startDegree;
        // For a uniform stop from speed v over distance d, the time is 2d/v and the deceleration
        // is v/t, so the speed reaches zero exactly when time2 ends.
        time2 = (2 * yTargetCount) / speed;
        acce = speed / time2;
        curSpeed = speed;
        yCount = 0;
    }

    
    public void RotateTo()
    {
        animState_ = SlotAnimState.start;
        curTime = 0.0f;

        // The spin sound starts only when sound is on, while Update stops it unconditionally.
        if (SessionManager.GetInstance().IsSoundOn())
        {
            spiningAudio.Play();
        }
    }
}
