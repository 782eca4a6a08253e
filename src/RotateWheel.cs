/*
 * Spins wheelTrans endlessly: each 4-second linear loop tweens from a 720-degree Z euler rotation
 * back to its current one and restarts; nothing happens when no wheel is set.
 */
using UnityEngine;
using Holoville.HOTween;

public class RotateWheel : MonoBehaviour
{
    public Transform wheelTrans;

    public RotateWheel()
    {
    }

    public void Start()
    {
        if (wheelTrans != null)
        {
            HOTween.From(wheelTrans, 4, new TweenParms().Prop("rotation", new Vector3(0, 0, 720)).Ease(EaseType.Linear).Loops(-1, LoopType.Restart)).Play();
        }
    }

    public void Update()
    {
    }
}
