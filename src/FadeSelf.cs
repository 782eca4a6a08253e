/*
 * After the delay, multiplies the material's alpha each frame by 1 - fadeSpeed_*deltaTime, e.g.
 * 0.998 at speed 0.1 and a 0.02 s frame.
 */
using UnityEngine;

public class FadeSelf : DelayBehavior {

    public float fadeSpeed_ = 0.1f;

    public override void UpdateEffect()
    {
        Color color = gameObject.renderer.material.color;
        color.a *= 1.0f - fadeSpeed_ * Time.deltaTime;
        gameObject.renderer.material.color = color;
    }
	void Start () {
        
	}
}
