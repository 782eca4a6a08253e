/*
 * Plays a story reel: caption entries loaded from a language-specific JSON config fade in and out
 * one by one over a strip. The strip scrolls from a start point until its end marker reaches an
 * end point. The reel closes once two finish signals arrive, one from the captions ending and one
 * from the strip stopping, or at once on a click on clickObj. It then fades the panel out and
 * switches to the ship-outside scene.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using MiniJson;

[Serializable]
public class PlotConfig
{
	public float showTime ;
	public string script ;
	public float stopTime ;
	
	/// <summary>
	/// Reads one caption entry. showTime and stopTime are the waits, in seconds, that StartScript
	/// uses, and the script text is unescaped before display.
	/// </summary>
	public void Init(JsonValue json)
	{
        showTime = json.Get("showTime").GetFloat();
        script =  JsonUtility.UnEscapeJavascriptString( json.Get("script").GetString()) ;
        stopTime = json.Get("stopTime").GetFloat() ;
	}
	
}


//剧情演示脚本
public class PlotController : MonoBehaviour {


	public GameObject startPointObj ;
	public GameObject endPointObj  ;
	public GameObject clickObj ;
	
	public GameObject plotOffset ;
	
	public GameObject endPlotPointObj ;
	
	public float fadeTime = 0.05f ;
	public float scriptRelY = 0.062f ;
	
	public float reelShowTime = 1f ;
	public float reelFadeTime = 1f ;
	
	public float moveSpeed ;
	
	public UILabel scriptLabel ;
	public UILabel timeLabel ;
	public LanguageBasicTextPair skipLabel;

    const string CONFIG_PREFIX_NAME = "GameConfigPlot";


    private int finishCount = 0 ;
	
	 public PlotConfig[] scripts ;
	
	private bool isMoveFinish ;
	
	private bool isOut = false ;
	
	UIPanel plotPanel ;
	
	bool isStart = false ;
	
	void Awake()
	{
		Init();

		//move reel start position
		Vector3 pos = plotOffset.transform.position;
		// Only x is taken from the start point, so the strip keeps its own height and depth.
		pos.x =  startPointObj.transform.position.x ;
		plotOffset.transform.position = pos ;
		
		Debug.Log("plot pos is " + plotOffset.transform.localPosition.x );
		
		StartCoroutine(StartScript()) ;
		
		
		// The skip hint blinks without end, because -1 loops with Yoyo tween alpha to 0 and back
		// forever.
		HOTween.To(skipLabel.label, 1, new TweenParms().Prop("alpha", 0).Loops(-1, LoopType.Yoyo)).Play();
		
		
		UIEventListener.Get(clickObj).onClick  = OnFinish ;

		skipLabel.Refresh();

		
	}

    private void Init()
    {
        try
        {
            // The file name is the prefix plus the current language suffix, and entries sit under
            // root. If root is missing or empty, or anything throws (the exception is logged),
            // scripts keeps its serialized value.
            JsonValue config = HTUtility.LoadJsonConfig(CONFIG_PREFIX_NAME + LanguageManager.GetInstance().GetLanguageSuffix()).Get("root");
            if (config == null || config.IsNull() || config.GetLength() <= 0)
            {
                return;
            }

            scripts = new PlotConfig[config.GetLength()];
            for (int i = 0; i < config.GetLength(); ++i)
            {
                PlotConfig plotConfig = new PlotConfig();
                plotConfig.Init( config.Get(i));
                scripts[i] = plotConfig;

            }
           
        }
        catch (Exception e)
        {
            Debug.Log("Exception" + e);
        }
   }
    // Update is called once per frame
    void Update ()
    {
		if( ! isStart )
			return ;

		timeLabel.text = Time.time.ToString() ;
		//reel position
        Vector3 pos = endPlotPointObj.transform.position;
        Vector3 endPos = endPointObj.transform.position;
        
		// The stop signal fires once: isMoveFinish blocks both a second finishCheck and further
		// movement.
		if( ! isMoveFinish && pos.x <= endPos.x)
        {
	        isMoveFinish = true ;
			
			finishCheck();

	        return;
        }

		if(isMoveFinish) 
			return ;

        //left move
        Vector3 moveOffset = plotOffset.transform.localPosition;
        // Frame-rate independent: the strip moves moveSpeed units per second along local x.
        moveOffset.x += moveSpeed *Time.deltaTime;
		plotOffset.transform.localPosition = moveOffset;
		
	}


	IEnumerator StartScript(){

		
		//start
		plotPanel = plotOffset.GetComponent<UIPanel>();
		plotPanel.alpha = 0 ;

		yield return new  WaitForSeconds(1);

		HOTween.To(plotPanel, reelShowTime, new TweenParms().Prop("alpha", 1)).Play();
		
		isStart = true ;
		
		foreach(PlotConfig script in scripts)
		{
			
			// On screens taller than 640 standard units, the caption anchor's vertical offset is
			// set to scriptRelY.
			if( UIManager.GetInstance().GetCurStdHeight() > 640 ){
				UIAnchor anchor = scriptLabel.transform.GetComponent<UIAnchor>();
				anchor.relativeOffset.y = scriptRelY;
			}
			
			scriptLabel.alpha =  0;
			scriptLabel.text = script.script;
			
			
			HOTween.To(scriptLabel, fadeTime, new TweenParms().Prop("alpha", 1)).Play();
			
			yield return new  WaitForSeconds(script.showTime); //显示时间
			
			HOTween.To(scriptLabel, fadeTime, new TweenParms().Prop("alpha", 0)).Play();
			
			// The wait starts with the fade-out. With stopTime 1 and fadeTime 0.05, the next
			// caption begins fading in 0.95 s later and is fully shown 1 s after the fade-out
			// began.
			yield return new  WaitForSeconds(script.stopTime - fadeTime); //需停留时间
			
		}
		
		finishCheck();
		
	}
	
	private void OnFinish(GameObject go)
	{
		// A click counts twice, once here and once in finishCheck, so one click alone reaches the
		// threshold.
		finishCount ++ ;
		finishCheck();
	}
	
	private void finishCheck()
	{
		//remove script label
        finishCount++;

		// Otherwise the reel ends once the captions are done and the strip has stopped (one signal
		// each). A later signal past two is ignored once the fade and scene change have started.
		if(finishCount >= 2 && ! isOut)
		{
			isOut = true ;
			scriptLabel.gameObject.SetActive(false);
			
			StartCoroutine(DelayToOut()) ;
			
			HOTween.To(plotPanel, reelFadeTime, new TweenParms().Prop("alpha", 0)).Play();
		}
	}
	
	IEnumerator DelayToOut()
	{
		// Waits exactly the panel fade time, so the scene switch comes as the fade ends.
		yield return new WaitForSeconds(reelFadeTime) ;
		
		GameManager.GetInstance().SceneToShipOutSide();
	}
}
