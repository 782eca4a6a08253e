// Stand-in for the NGUI plug-in: a progress bar whose foreground is scaled along x by the value.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public Transform foreground;
    public int numberOfSteps;

    [SerializeField]
    float rawValue_ = 1f;
    Vector3 fullSize_;
    bool hasFullSize_;

    // Between 0 and 1; with two steps or more, rounded to the nearest step.
    public float sliderValue
    {
        get
        {
            if (numberOfSteps > 1)
            {
                return Mathf.RoundToInt(rawValue_ * (numberOfSteps - 1)) / (float)(numberOfSteps - 1);
            }
            return rawValue_;
        }
        set
        {
            rawValue_ = Mathf.Clamp01(value);
            UpdateForeground();
        }
    }

    void Start()
    {
        UpdateForeground();
    }

    void UpdateForeground()
    {
        if (foreground == null)
        {
            return;
        }
        if (!hasFullSize_)
        {
            fullSize_ = foreground.localScale;
            hasFullSize_ = true;
        }
        foreground.localScale = new Vector3(fullSize_.x * sliderValue, fullSize_.y, fullSize_.z);
    }
}
