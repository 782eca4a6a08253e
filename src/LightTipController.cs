/*
 * Shows a short text tip at a given point, with a background sized to the text; the tip fades in
 * and fades out when clicked. Init sets the text, the line width and zero alpha. Start puts the
 * tip on the top layer and goes through NextFrameCoroutine to NextFrame, which sizes the
 * background from the label, places the tip and keeps it on screen. NextFrame then fades the tip
 * in, unless NoStartAnim was called earlier. A click fades both widgets out, and End destroys the
 * tip.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class LightTipController : UIComponent {
    public Transform targetTrans;
    public UILabel descLabel;
    public UISprite backgroundSprite;

    private static string GUI_PATH = "GUI/Global/LightTipPanel";
    /// <summary>
    /// These per-character widths turn lineCount into the label's line width.
    /// </summary>
    private static float CH_FONT_WIDTH = 22;
    private static float EN_FONT_WIDTH = 14.5f;
    /// <summary>
    /// Padding is added on each side of the label, and the background never gets smaller than the
    /// minimum size.
    /// </summary>
    private static int BACKGROUND_GAP = 20;
    private static int BACKGROUND_MIN_WIDTH = 160;
    private static int BACKGROUND_MIN_HEIGHT = 70;
    private int lineCount_;
    private Vector3 point_;
    private bool isClose_;
    private Camera camera_;
    private bool isStartAnim_ = true;

    public static LightTipController Create(string content, int lineCount, Vector3 point) {
        GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(GUI_PATH));
        LightTipController script = go.GetComponent<LightTipController>();
        script.Init(content, lineCount, point);
        return script;
    }

    public void Init(string content, int lineCount, Vector3 point) {
        lineCount_ = lineCount;
        point_ = point;
        int width = 0;
        // A lineCount of 10 gives a width of 220 for Chinese and 145 otherwise.
        if (LanguageManager.GetInstance().IsChinese())
            width = (int)(CH_FONT_WIDTH * lineCount_);
        else
            width = (int)(EN_FONT_WIDTH * lineCount_);

        isClose_ = false;
        descLabel.text = content;
        descLabel.lineWidth = width;
        var fadeColor = descLabel.color;
        fadeColor.a = 0;
        descLabel.color = fadeColor;

        fadeColor = backgroundSprite.color;
        fadeColor.a = 0;
        backgroundSprite.color = fadeColor;

        camera_ = UIManager.GetInstance().GetUICamera().camera;
    }

    public override void Start() {
        UIManager.GetInstance().CreateTopLayer(this.transform);
        NextFrameCoroutine();
    }

    public override void NextFrame() {
        var bound = descLabel.relativeSize;
        var bgScale = backgroundSprite.transform.localScale;
        var labelScale = descLabel.cachedTransform.localScale;
        // The background is the scaled label size plus 20 on each side, with a floor of 160 by 70.
        // A 100 by 20 label gives 140 by 60, which is raised to 160 by 70.
        bgScale.x = Mathf.Max(bound.x * labelScale.x + BACKGROUND_GAP * 2, BACKGROUND_MIN_WIDTH);
        bgScale.y = Mathf.Max(bound.y * labelScale.y + BACKGROUND_GAP * 2, BACKGROUND_MIN_HEIGHT);

        backgroundSprite.transform.localScale = bgScale;
        descLabel.cachedTransform.localScale = labelScale;
        var descPos = descLabel.transform.localPosition;
        // Shifts the label left by half its scaled width.
        descPos.x=-bound.x * labelScale.x / 2;

        descLabel.transform.localPosition = descPos;

        // point_ is used as a world position. Only its x and y are applied, so the target keeps
        // its own z.
        Vector3 targetPos = targetTrans.position;
        targetPos.x = point_.x;
        targetPos.y = point_.y;
        targetTrans.position = targetPos;

        // Screen width and height converted into UI units by dividing by the UI scale.
        var ratio = camera_.pixelWidth / UIManager.GetInstance().GetScale();
        var hRatio = camera_.pixelHeight / UIManager.GetInstance().GetScale();
        Vector3 targetLocalPos = targetTrans.localPosition;
        // Measures how far the tip's outer edge passes half the screen. With ratio 960, local x
        // 450 and background width 160, the overflow is 450 + 80 - 480 = 50, so x moves to 400.
        float offsetX = Mathf.Abs(targetLocalPos.x) + bgScale.x / 2 - ratio / 2;
        float offsetY = Mathf.Abs(targetLocalPos.y) + bgScale.y / 2 - hRatio / 2;
        if (offsetX > 0) {
            if (targetLocalPos.x > 0) {
                targetLocalPos.x -= offsetX;
            }
            else {
                targetLocalPos.x += offsetX;
            }
        }
        if (offsetY > 0) {
            if (targetLocalPos.y > 0) {
                targetLocalPos.y -= offsetY;
            }
            else {
                targetLocalPos.y += offsetY;
            }
        }
        targetTrans.localPosition = targetLocalPos;
        // NoStartAnim must be called before this point for the tip to appear at full alpha at
        // once.
        if (isStartAnim_)
            StartCoroutine(PlayAnimation());
        else {
            descLabel.alpha = 1;
            backgroundSprite.alpha = 1;
        }
    }

    public void NoStartAnim() {
        isStartAnim_ = false;
    }

    public IEnumerator PlayAnimation() {
        // Waits one frame, then tweens the label to full alpha and the background to white over
        // 0.3 s.
        yield return 2;
        var labelSpriteColor = descLabel.color;
        labelSpriteColor.a = 1;

        HOTween.To(descLabel, 0.3f, new TweenParms().Prop("color", labelSpriteColor)).Play();
        HOTween.To(backgroundSprite, 0.3f, new TweenParms().Prop("color", Color.white)).Play();
    }

    public void OnClick() {
        // Once closing has started, further clicks are ignored, so only one fade out is scheduled.
        if (isClose_)
            return;
        isClose_ = true;
        var labelSpriteColor = descLabel.color;
        labelSpriteColor.a = 0;

        var bgSpriteColor = new Color(1, 1, 1, 0);

        HOTween.To(descLabel, 0.3f, new TweenParms().Prop("color", labelSpriteColor));
        // The background fade's completion calls End, which destroys the tip.
        HOTween.To(backgroundSprite, 0.3f, new TweenParms().Prop("color", bgSpriteColor).OnComplete(End));
    }

    public override void End() {
        this.transform.parent = null;
        GameObject.Destroy(this.gameObject);
    }
}
