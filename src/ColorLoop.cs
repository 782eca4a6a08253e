/*
 * Starts a looping, linear iTween alpha fade on this object that ping-pongs toward alpha over time
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class ColorLoop : MonoBehaviour
{
    public float alpha = 0.8f;
    public float time = 0.5f;

    // Use this for initialization
    public void Start()
    {
        StartCoroutine(StartImpl());
    }

    public System.Collections.IEnumerator StartImpl()
    {
        // This yield delays the fade by one frame after Start.
        yield return 1;
        iTween.FadeTo(gameObject, iTween.Hash("alpha", alpha, "time", time, "looptype", "pingPong","easetype","linear"));
    }
}
