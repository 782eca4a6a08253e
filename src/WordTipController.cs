/*
 * Popup text box that sizes itself to its text, keeps itself on screen, and fades in and out.
 * Create loads the panel, and Init sets the text and line width and hides the popup with zero
 * alpha. Start raises it to the top layer. NextFrame, overridden from UIComponent, sizes the
 * background, centers the label, pushes targetTrans back inside the screen and starts the fade-in.
 * A click fades it out, and End destroys it.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class WordTipController : UIComponent 
{
	public Transform		targetTrans;
	const string			GUI_PATH = "GUI/Global/WordTipPanel";
	/// <summary>
	/// Approximate per-character widths for each language; lineCount times this gives the label's
	/// maximum line width.
	/// </summary>
	private const float		CH_FONT_WIDTH = 22;
	private const float		EN_FONT_WIDTH = 14.5f;
	/// <summary>
	/// Default character count: 400 gives a line width of 8800 in Chinese or 5800 in English.
	/// </summary>
	private const int		DEFAULT_LINE_COUNT = 400;
	private const int		BACKGROUND_GAP = 20;
	private const int		BACKGROUND_MIN_WIDTH = 160;
	private const int		BACKGROUND_MIN_HEIGHT = 70;
	public UILabel			descLabel;
	public UISprite			backgroundSprite;

	private int				lineCount_;
	private bool 			isClose_;
	private Camera 			camera_;

	public static WordTipController Create(string content)
	{
		return Create(content, DEFAULT_LINE_COUNT);
	}

	public static WordTipController Create(string content, int lineCount)
	{
		GameObject popController = (GameObject)Instantiate(Resources.Load(GUI_PATH) as GameObject);
		WordTipController win = popController.GetComponent<WordTipController>();
		win.Init(content, lineCount);
		return win;
	}

	public void Init(string content, int lineCount)
	{
		lineCount_ = lineCount;

		float lineWidth = 0;
		if(LanguageManager.GetInstance().IsChinese())
		{
			// For example, lineCount 20 gives 440 in Chinese or 290 in English. The int cast below
			// drops fractions, so 14.5 * 3 = 43.5 becomes 43.
			lineWidth = CH_FONT_WIDTH * lineCount_;
		}
		else
		{
			lineWidth = EN_FONT_WIDTH * lineCount_;
		}

		isClose_ = false;
		descLabel.text = content;
		descLabel.lineWidth = (int)lineWidth;

		// Starts invisible; PlayAnimation later raises the label's alpha to 1 and the background
		// to opaque white.
		descLabel.alpha = 0;
		backgroundSprite.alpha = 0;
		camera_ = UIManager.GetInstance().GetUICamera().camera;
	}

	public override void Start()
	{
		UIManager.GetInstance().CreateTopLayer(transform);
		NextFrameCoroutine();
	}

	public override void NextFrame()
	{
		Vector2 contentSize = descLabel.relativeSize;
		Vector3 backgroundTemp = backgroundSprite.transform.localScale;
		// Background is the scaled content size plus 20 on each side, but at least 160 by 70. For
		// example, 100x30 text gives 140 wide, raised to 160, and 70 high.
		backgroundTemp.x = Mathf.Max(contentSize.x * descLabel.cachedTransform.localScale.x +  BACKGROUND_GAP * 2, BACKGROUND_MIN_WIDTH);
		backgroundTemp.y = Mathf.Max(contentSize.y * descLabel.cachedTransform.localScale.y + BACKGROUND_GAP * 2, BACKGROUND_MIN_HEIGHT);
		backgroundSprite.transform.localScale = backgroundTemp;

		Vector3 labelTemp = descLabel.transform.localPosition;
		// Moves the label left by half its scaled width; for example, a width of 200 gives x =
		// -100.
		labelTemp.x = - contentSize.x * descLabel.cachedTransform.localScale.x / 2;
		descLabel.transform.localPosition = labelTemp;

		// Screen size in UI units: camera pixels divided by the UI scale.
		float screenPixelWidth = camera_.pixelWidth / UIManager.GetInstance().GetScale();
		float screenPixelHeight = camera_.pixelHeight / UIManager.GetInstance().GetScale();

		// How far the box's outer edge passes the screen edge, treating local position 0 as screen
		// center. For example, screen width 960, x = 400 and box width 240 give 400 + 120 - 480 =
		// 40.
		float horizontalDiff = Mathf.Abs(targetTrans.localPosition.x) + backgroundSprite.transform.localScale.x / 2 - screenPixelWidth / 2;
		float verticalDiff = Mathf.Abs(targetTrans.localPosition.y)  + backgroundSprite.transform.localScale.y /2 - screenPixelHeight / 2;

		// Moves targetTrans toward the center by exactly the overflow on the side it sits: x = 400
		// with overflow 40 becomes 360, and x = -400 becomes -360. The vertical check below does
		// the same for y.
		if(horizontalDiff > 0)
		{
			labelTemp = targetTrans.localPosition;
			if(targetTrans.localPosition.x > 0)
			{
				labelTemp.x = targetTrans.localPosition.x - horizontalDiff;		
			}
			else
			{
				labelTemp.x = targetTrans.localPosition.x + horizontalDiff;		
			}
			targetTrans.localPosition = labelTemp;
		}
		
		if(verticalDiff > 0)
		{
			labelTemp = targetTrans.localPosition;
			if(targetTrans.localPosition.y > 0)
			{
				labelTemp.y = targetTrans.localPosition.y - verticalDiff;		
			}
			else
			{
				labelTemp.y = targetTrans.localPosition.y + verticalDiff;		
			}
			targetTrans.localPosition = labelTemp;
		}

		StartCoroutine(PlayAnimation());
	}

	public IEnumerator PlayAnimation()
	{
		// Yielding a plain int makes Unity resume the coroutine on the next frame, so the fade-in
		// starts a frame after layout.
		yield return 2;

		Color labelSpriteColor = descLabel.color;
		labelSpriteColor.a = 1;
		
		HOTween.To(descLabel, 0.3f, 
					new TweenParms()
					.Prop("color", labelSpriteColor)).Play();
		
		HOTween.To(backgroundSprite, 0.3f, 
				           new TweenParms()
				           .Prop("color", Color.white)).Play();
	}

	/// <summary>
	/// isClose_ makes clicks after the first one do nothing while the fade-out runs.
	/// </summary>
	public void OnClick()
	{
		if(isClose_)
		{
			return; 
		}
		isClose_ = true;

		Color labelSpriteColor = descLabel.color;
		labelSpriteColor.a = 0;
		
		HOTween.To(descLabel, 0.3f, 
					new TweenParms()
					.Prop("color", labelSpriteColor));
		
		// End runs when the background fade completes, so the panel is destroyed only after it has
		// faded.
		HOTween.To(backgroundSprite, 0.3f, 
				           new TweenParms()
				           .Prop("color", new Color(1, 1, 1, 0))
				           .OnComplete(End));
	}

	public override void End()
	{
		transform.parent = null;
		Destroy(gameObject);
	}
}
