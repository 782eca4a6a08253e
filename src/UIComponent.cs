/*
 * Base class for UI panels kept on a stack by UIManager. Start pushes the panel onto the stack,
 * copies clips from animCarrier if one is set, and starts a coroutine that plays the open
 * animation with an alpha fade-in, then raises NextFrame and NextSecFrame. End pops the panel and
 * either fades out through the close animation before DestroyImpl or destroys it at once. Each
 * lifecycle step raises a named event on eventCache_, so listeners added through AddEventListener
 * hear PostStart, NextFrame, NextSecFrame, OnResume, End and DestroyImpl. The class also tracks a
 * z or final depth and switches child colliders on and off.
 */
using UnityEngine;
using Holoville.HOTween;


public class UIComponent : MonoBehaviour {
	
	public string id = string.Empty;
	public GameObject animCarrier;
	public string openAnimName;
	public string closeAnimName;
	public ImageWordsShift wordsShift;
	public bool isClose3dCamera_ = true;
    public bool isRootUI_;


	private static string NULL_PANEL_PATH = "GUI/NullPanel"; 
	
	/// <summary>
	/// Instantiates the GUI/NullPanel prefab and returns its UIComponent; GetComponent gives null
	/// if the prefab has none.
	/// </summary>
	private static UIComponent CreateNullPanel(){
		GameObject nullPanelObject = (GameObject)Instantiate(Resources.Load(NULL_PANEL_PATH, typeof(GameObject)));
		UIComponent nullPanel = nullPanelObject.GetComponent<UIComponent>();
		return nullPanel;
	}


	protected bool isMaskInput_;
	protected float finalDepth_;
	protected bool isUseFinalDepth_;

	protected bool isNoPermitAnim_;
	protected bool isClosed_;
	protected NoDataController noDataController_;
	
	protected float fixedZ_;
	
	protected BoxCollider[] boxColliders;
	
	protected bool isNeedCallResume_ = true;
	
	/// <summary>
	/// Bound to this gameObject in Awake; ResetEventCache replaces it, which drops every listener
	/// added so far.
	/// </summary>
	protected GUIEvent eventCache_ = new GUIEvent();
	
	public virtual void Awake(){
		eventCache_.SetGameObject(gameObject);
	}
	
	public void ResetEventCache(){
		eventCache_ = new GUIEvent();
		eventCache_.SetGameObject(gameObject); 
	}
	
	public virtual void Start () {
		isMaskInput_ = true;
		
		// While a guide is running, open and close animations are switched off, so IsHasOpenAnim
		// and IsHasCloseAnim return false.
		if(GuideManager.GetInstance().IsWorking()){
			SetNoPermitAnim(true);
		}
			
		UIManager.GetInstance().PushUIComponent(this);
		
		PostStart();
		
		 //to carry
        if (animCarrier != null)
        {
            // playAutomatically is turned off so that no copied clip starts by itself;
            // NextFrameStep plays openAnimName by name.
            LoadAnim(animCarrier, gameObject);
            animation.playAutomatically = false;
        }
		
		NextFrameCoroutine();
		
		// Only the x rotation is cleared; y and z are kept.
		Vector3 euler =this.transform.localEulerAngles;
		euler.x = 0;
		this.transform.localEulerAngles=euler;
		
		//优化用戶名翻轉
        if(wordsShift != null){
        	wordsShift.Refresh();
        }
        
	}
	
	public virtual void PostStart(){
		eventCache_.TrigerEvent("PostStart");
	}
	
	public void NextFrameCoroutine(){
		StartCoroutine(NextFrameStep());
	}
	
	/// <summary>
	/// Scales the panel to near zero before the first frame so it is not seen at full size before
	/// opening. One frame later it plays the open clip and waits for its length; without a clip it
	/// waits one frame, since any non-null yield value waits one frame. It then calls NextFrame
	/// and, one frame after that, NextSecFrame.
	/// </summary>
	public System.Collections.IEnumerator NextFrameStep(){
		if(IsHasOpenAnim()){
			transform.localScale = new Vector3(0.0001f,0.0001f,0.0001f);
		}
		
		yield return 1;
		
		if(IsHasOpenAnim()){
			animation.Play(openAnimName);
            PlayPanelAlphaAnim(false, animation[openAnimName].length);
			yield return new WaitForSeconds(animation[openAnimName].length);
		}else{
			yield return 5;
		}
		NextFrame();
		
		yield return 5;
		NextSecFrame();
	}

    /// <summary>
    /// Sets this panel and every child UIPanel to the start alpha and tweens each one over time:
    /// opening fades from 0 to 1, closing from 1 to 0.
    /// </summary>
    private void PlayPanelAlphaAnim(bool isRevert, float time)
    {
        var panel = GetComponent<UIPanel>();
        int start = isRevert ? 1 : 0;
        int end = isRevert ? 0 : 1;
        panel.alpha = start;
        HOTween.To(panel, time, new TweenParms().Prop("alpha", end)).Play();

        foreach (var p in GetComponentsInChildren<UIPanel>())
        {
            p.alpha = start;
            HOTween.To(p, time, new TweenParms().Prop("alpha", end)).Play();
        }
    }

    private void ResetPanelAlpha()
    {
        var panel = GetComponent<UIPanel>();
        panel.alpha = 0;
        foreach (var p in GetComponentsInChildren<UIPanel>())
        {
            p.alpha = 0;
        }
    }

	public virtual void NextFrame(){
		eventCache_.TrigerEvent("NextFrame");
	}
	
	public virtual void NextSecFrame(){
		eventCache_.TrigerEvent("NextSecFrame");
	}
	
	/// <summary>
	/// Also sets fixedZ_, so GetZ gives the same value whichever branch it takes.
	/// </summary>
	public void SetFinalDepth(float finalDepth){
		finalDepth_ = finalDepth;
		isUseFinalDepth_ = true;
		fixedZ_ = finalDepth_;
	}
	
	public bool IsUseFinalDepth(){
		return isUseFinalDepth_;
	}
	
	public float GetFinalDepth(){
		return finalDepth_;
	}
	
	/// <summary>
	/// Once final depth is in use, SetZ also changes it. The panel moves to (0, 0, z), which resets
	/// x and y: SetZ(-5) puts it at (0, 0, -5) and GetZ returns -5.
	/// </summary>
	public void SetZ(float z){
		//如果为层级
		if(isUseFinalDepth_){
			SetFinalDepth(z);
		}
		
		transform.localPosition = new Vector3(0f,0f,z);
		fixedZ_ = z;
	}
	
	public float GetZ(){
		if(isUseFinalDepth_){
			return finalDepth_;
		}
		
		return fixedZ_;
	}
	
	public void DisableTouch(){ HandleEnable(false); }
	public void EnableTouch(){ HandleEnable(true); }
	
	public bool IsTopLayer(){
		if(UIManager.GetInstance().PeakUIComponent() == this){
			return true;
		}
		
		return false;
	}
	
	public bool IsNoPermitAnim(){ return isNoPermitAnim_; }
	public void SetNoPermitAnim(bool isNoPermitAnim){ isNoPermitAnim_ = isNoPermitAnim; }
	
	public bool IsHasOpenAnim(){
		if(isNoPermitAnim_){
			return false;
		}
		
		return (openAnimName != null && openAnimName != string.Empty);
	}
	
	public bool IsHasCloseAnim(){
		if(isNoPermitAnim_){
			return false;
		}
		
		return (closeAnimName != null && closeAnimName != string.Empty);
	}
	
	/// <summary>
	/// Disabling records the child colliders that exist at that moment and disables them. Enabling
	/// turns back on only that recorded set and skips any that were destroyed, so colliders added
	/// after the disable are left as they are. Enabling before any disable does nothing.
	/// </summary>
	protected void HandleEnable(bool isEnable){
		if(isEnable == false){
			boxColliders = transform.GetComponentsInChildren<BoxCollider>();
			foreach(BoxCollider collider in boxColliders){
				collider.enabled = isEnable;
			}
		}else if(boxColliders != null){
			foreach(BoxCollider collider in boxColliders){
				if(collider != null){
					collider.enabled = isEnable;
				}
			}
		}
	}
	
	public void SetIsMaskInput(bool isMask){
		isMaskInput_ = isMask;
		// The mask flag is passed on to UIManager as well as stored here.
		UIManager.GetInstance().SetIsMaskInput(isMask);
	}
	
	public virtual bool IsMaskInput(){
		return isMaskInput_;
	}
	
	public virtual void OnResume(){
		eventCache_.TrigerEvent("OnResume");
	}
	
	/// <summary>
	/// isClosed_ lets only the first call run. The End event fires before the pop. With a close
	/// clip, touch is disabled and DestroyImpl runs after the clip's length; without one it runs at
	/// once.
	/// </summary>
	public virtual void End(){
		if(isClosed_){
			return;
		}
	
		eventCache_.TrigerEvent("End");
		
		isClosed_ = true;
		UIManager.GetInstance().PopUIComponent(this);
		if(IsHasCloseAnim()){
			animation.Play(closeAnimName);
            PlayPanelAlphaAnim(true, animation[closeAnimName].length);
			StartCoroutine(DestroyUntilAnimComplete());
			DisableTouch();
		}else{
			DestroyImpl();
		}
	}
	
	private System.Collections.IEnumerator DestroyUntilAnimComplete(){
		yield return new WaitForSeconds(animation[closeAnimName].length);
		DestroyImpl();
	}
	
	/// <summary>
	/// Unity's Destroy only takes effect at the end of the frame, so the object is first detached
	/// and scaled to zero. Listeners are cleared after the DestroyImpl event has been raised.
	/// </summary>
	protected virtual void DestroyImpl(){
		eventCache_.TrigerEvent("DestroyImpl");
		
		transform.parent = null;
		transform.localScale = new Vector3(0f,0f,0f);
		
		UIManager.GetInstance().FinishRemoveUIComponent();
		eventCache_.RemoveAllListener();
		Destroy(gameObject);
	}
	
	public bool IsNeedCallResume(){
		return isNeedCallResume_;
	}
	
	public bool IsRootUI(){
		return isRootUI_;
	}
	
	/// <summary>
	/// Makes IsHasOpenAnim false; it only has an effect if called before NextFrameStep checks the
	/// name.
	/// </summary>
	public void RemoveOpenAnimation(){
		this.openAnimName = string.Empty;
	}
	
	public void RemoveCloseAnimation(){
		this.closeAnimName = string.Empty;
	}
	
	public void AddEventListener(string eventName ,GUIEvent.FrameDelegate func, string ID)
	{
		eventCache_.AddEventListener(eventName , func , ID);

	}
	
	public void RemoveEventListener(string eventName , string ID)
	{
		eventCache_.RemoveEventListener(eventName, ID);
	}
	
	/// <summary>
	/// Creates at most one no-data panel; RemoveNoDataPanel ends it if present and always clears
	/// the reference.
	/// </summary>
	protected void AddNoDataPanel(){
		if(noDataController_ != null){
			return;
		}
		noDataController_ = NoDataController.Create(gameObject);
	}
	
	protected void RemoveNoDataPanel(){
		if(noDataController_!= null){
			noDataController_.End();
		}
		noDataController_ = null;
	}
	
	/// <summary>
	/// Instantiates a temporary copy of the carrier, adds an Animation to the target if it has
	/// none, copies each clip under its state name, and then destroys the copy.
	/// </summary>
	private void LoadAnim(GameObject preCarrier, GameObject toAddTo)
    {

        GameObject animCache = (GameObject)Instantiate(preCarrier);
        if (toAddTo.GetComponent<Animation>() == null)
        {
            toAddTo.AddComponent<Animation>();
        }

        foreach (AnimationState state in animCache.animation)
        {
            AnimationClip clip = animCache.animation.GetClip(state.name);
            toAddTo.animation.AddClip(clip, state.name);
        }
        Destroy(animCache);
    }
}
