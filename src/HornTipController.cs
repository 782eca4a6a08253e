/*
 * Shows a short-lived horn message banner on the top UI layer. Create calls Init, which stores the
 * callback and text and makes the label and background transparent. Start resets the x rotation,
 * moves the banner to the top layer and starts the next-frame coroutine. NextFrame fits the
 * background height to the laid-out label and starts PlayAnimation: fade in over 0.3 s, hold, fade
 * out, then FinalCallback runs the callback and destroys the banner. action_ keeps the running
 * sequence so OnDestroy can kill it if the banner is destroyed early.
 */
using System.Collections;
using Holoville.HOTween;

public class HornTipController : UIComponent
{
    private const string GUI_PATH = "GUI/Message/HornTipPanel";
    private const int BACKGROUND_GAP = 20;
    private const int BACKGROUND_MIN_HEIGHT = 54;

    public UILabel labelSprite;
    public UISprite backgroundSprite;

    private SystemDelegate.VoidDelegate callback_;

    private Sequence action_;

    public static HornTipController Create(string content, SystemDelegate.VoidDelegate callback)
    {
        var gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(GUI_PATH));
        var controller = gameObject.GetComponent<HornTipController>();
        controller.Init(content, callback);
        return controller;
    }

    public void Init(string content, SystemDelegate.VoidDelegate callback)
    {
        callback_ = callback;
        NGUIUtility.SetLabelText(content, labelSprite.transform);

        // Both start fully transparent so nothing shows before the background is resized and the
        // fade-in begins.
        labelSprite.alpha = 0f;
        backgroundSprite.alpha = 0f;
    }

    public override void Start()
    {
        UnityEngine.Vector3 localAngle = transform.localEulerAngles;
        localAngle.x = 0f;
        transform.localEulerAngles = localAngle;

        UIManager.GetInstance().CreateTopLayer(transform);

        NextFrameCoroutine();
    }

    public override void NextFrame()
    {
        UnityEngine.Vector2 relativeSize = labelSprite.relativeSize;
        UnityEngine.Vector3 backgroundScale = backgroundSprite.transform.localScale;
        // Background height is the label height times its y scale plus 20, but at least 54. For
        // example, 3 × 24 + 20 = 92, while 1 × 24 + 20 = 44 becomes 54.
        backgroundScale.y = UnityEngine.Mathf.Max(relativeSize.y * labelSprite.cachedTransform.localScale.y + BACKGROUND_GAP, BACKGROUND_MIN_HEIGHT);
        backgroundSprite.transform.localScale = backgroundScale;

        StartCoroutine(PlayAnimation());
    }

    public System.Collections.IEnumerator PlayAnimation()
    {
        // Yielding a plain value suspends the coroutine for one frame before the fade starts.
        yield return 2;

        UnityEngine.Vector3 localAngle = transform.localEulerAngles;
        localAngle.x = 0f;
        transform.localEulerAngles = localAngle;

        var labelSpriteColor = labelSprite.color;
        labelSpriteColor.a = 1f;
        // These fade-in tweens run on their own, outside the sequence built below, so they overlap
        // its 5-second wait.
        HOTween.To(labelSprite, 0.3f, new TweenParms().Prop("color", labelSpriteColor)).Play();
        HOTween.To(backgroundSprite, 0.3f, new TweenParms().Prop("color", UnityEngine.Color.white)).Play();


        // Color is a struct, so changing this local to alpha 0 does not alter the target already
        // handed to the fade-in tween above.
        labelSpriteColor.a = 0f;

        var contentAction = new Sequence();
        contentAction.Append(HOTween.To(labelSprite, 0.3f, new TweenParms().Prop("color", labelSpriteColor)));
        contentAction.Append(HOTween.To(backgroundSprite, 0.3f, new TweenParms().Prop("color", new UnityEngine.Color(1f, 1f, 1f, 0f))));

        // The sequence waits 5 s, then fades the label and then the background one after another.
        // FinalCallback runs about 5.6 s after the start.
        var playAction = new Sequence(new SequenceParms().OnComplete(FinalCallback));
        playAction.AppendInterval(5f);
        playAction.Append(contentAction);

        playAction.Play();

        action_ = playAction;
    }

    public void FinalCallback()
    {
        // The callback is optional; a null one is skipped.
        if (callback_ != null)
        {
            callback_();
        }

        End();
    }

    public override void End()
    {
        // Destroy only takes effect at the end of the frame, so detaching first removes the banner
        // from its parent's children at once.
        transform.parent = null;
        UnityEngine.Object.Destroy(gameObject);
        // Clearing action_ means OnDestroy has nothing left to kill once End has run.
        action_ = null;
    }

    public void OnDestroy()
    {
        // Reached when the banner is destroyed without End, for example along with its parent;
        // this stops the sequence from firing FinalCallback on a destroyed object.
        if (action_ != null)
        {
            action_.Kill();
            action_ = null;
        }
    }
}
