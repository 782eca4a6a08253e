using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class BattleUnitTip : MonoBehaviour
{
    /// <summary>
    /// The label.
    /// </summary>
    private UILabel label;

    /// <summary>
    /// The time.
    /// </summary>
    public float time = 0.5f;

    /// <summary>
    /// The time of move speed.
    /// </summary>
    public float moveSpeed = 0.5f;

    /// <summary>
    /// Sets the text.
    /// </summary>
    /// <param name="text">Text.</param>
    public void SetText(string text)
    {
        // The label is fetched here rather than in Awake, so the popup must be started through
        // SetText.
        label = GetComponent<UILabel>();
        label.text = text;
        StartCoroutine(Popup());
    }


    /// <summary>
    /// Popup this instance.
    /// </summary>
    /// <returns>The up.</returns>
    IEnumerator Popup()
    {
        float curTime = Time.time;
        // The popup rises for time seconds, then destroys itself.
        while (Time.time - curTime <= time)
        {
            transform.Translate(transform.worldToLocalMatrix * (Vector4)transform.up * moveSpeed * Time.deltaTime);
            yield return 0;
            // Alpha follows the popup's age, fading from 1 to 0 over time seconds.
            label.alpha = Mathf.Lerp(1f, 0f, (Time.time - curTime) / time);
        }
        Destroy(gameObject);
    }
}
