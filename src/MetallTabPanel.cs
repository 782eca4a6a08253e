/*
 * Drives a hearth model's animations as the player switches between two tabs, and blocks input
 * while an animation runs. When one tab replaces another, the rotate clip plays forward (leaving
 * tab 0) or backward (leaving tab 1) and isAnim_ is set. A coroutine waits for the clip's length,
 * fires FINISH_SWITCH_TAB_ANIM on the newly selected tab's controller, clears the flag, and loops
 * that tab's standby clip. While isAnim_ is true, tab clicks are ignored and End does nothing.
 * Building a tab controller turns screens off, and a completed End turns them back on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class MetallTabPanel : UITabsComponent
{
	/// <summary>
	/// Event name sent to the selected tab controller once a switch animation finishes, and again
	/// from NextFrame.
	/// </summary>
	public const string FINISH_SWITCH_TAB_ANIM = "finishSwitchtTabAnim";
	
	public GameObject hearthObj;
	public AnimationClip elementalStandy;
	public AnimationClip elementalRun;
	public AnimationClip rotateAnim;
	
	public AnimationClip closeHearthStandy;
	public AnimationClip metalluryRun;
	public AnimationClip openHearthStandy;
	public AnimationClip openHearth;
	
	
	public ParticleController bigSmoke;
	public ParticleController smallSmoke;
	
	public WidgetHelperKey key;
	
	/// <summary>
	/// Standby clip for tabs[1]. It has no inspector field, so SetMetalluryStandy must assign it
	/// before RunStandyAnim reaches tabs[1].
	/// </summary>
	AnimationClip metalluryStandy;
	/// <summary>
	/// True from the start of a rotate or PlayAnim clip until its coroutine resumes. OnTab and End
	/// check it.
	/// </summary>
	bool isAnim_=false;
	public override void Start()
	{
		
		base.Start();	
		RecipeTaskManager.GetInstance().OnRequest();
		WidgetHelperManager.GetInstance().SetCurKey(key.ToString());
	}
	void RunRotate(bool isRevert)
	{
		// To reverse, the clip starts at its end and plays at speed -1. For a 2-second clip, time
		// starts at 2 and runs back to 0.
		hearthObj.animation[rotateAnim.name].speed=(isRevert)?-1:1;
		hearthObj.animation[rotateAnim.name].time=(isRevert)?rotateAnim.length:0;
		hearthObj.animation.Play(rotateAnim.name);
		isAnim_=true;
		// When the coroutine resumes, selectTab_ is already the new tab, because SelectTab assigns
		// it right after this call returns.
		StartCoroutine(RunSwitchAnimImpl(rotateAnim.length));
	}
	IEnumerator RunSwitchAnimImpl(float animLength)
	{
		yield return new WaitForSeconds(animLength);
		selectTab_.controller.TrigerEvent(FINISH_SWITCH_TAB_ANIM);
		isAnim_=false;
		RunStandyAnim();
	}
	IEnumerator RunAnimImpl(float animLength)
	{
		yield return new WaitForSeconds(animLength);
		isAnim_=false;
		RunStandyAnim();
	}
	protected override TabItemController BuildTabController( UITabItem tabItem )
	{
		// Screens stay off until End succeeds.
		UIManager.GetInstance().EnableScreens(false);
		TabItemController controller = TabItemController.Create(tabItem.preTabItemObj,gameObject);
		Vector3 position=controller.transform.localPosition;
		// Keeps the prefab's x and y but forces local z to -400.
		position.z=-400;
		controller.transform.localPosition=position;
		return controller;
	}
	
	public override void NextFrame ()
	{
		base.NextFrame ();
		// Sends the initial tab the same finish event that an animated switch would send.
		selectTab_.controller.TrigerEvent(FINISH_SWITCH_TAB_ANIM);
	}
	public override void End ()
	{
		// A close requested during an animation is dropped, not queued. The panel stays open and
		// screens stay disabled.
		if(!isAnim_)
		{
			UIManager.GetInstance().EnableScreens(true);
			base.End ();
		}
	}
	public void RunStandyAnim()
	{
		// Only the first two tabs have a standby clip. Any other tab leaves the current animation
		// playing.
		if(tabs[0]==selectTab_)
		{
			hearthObj.animation[elementalStandy.name].wrapMode=WrapMode.Loop;
			hearthObj.animation.Play(elementalStandy.name);
		}
		else if(tabs[1]==selectTab_)
		{
			hearthObj.animation[metalluryStandy.name].wrapMode=WrapMode.Loop;
			hearthObj.animation.Play(metalluryStandy.name);
		}
	}
	public void PlayAnim(AnimationClip animClip)
	{
		hearthObj.animation.Play(animClip.name);
		isAnim_=true;
		// Like RunRotate, but it fires no finish event. Afterwards the current tab's standby
		// resumes.
		StartCoroutine(RunAnimImpl(animClip.length));	
	}

	public void PlayBigSmokes()
	{
		bigSmoke.Play();
	}
	public void StopBigSmokes()
	{
		bigSmoke.StopEmit();
	}
	
	
	public void PlaySmallSmokes()
	{
		smallSmoke.Play();
	}
	
	public void StopSmallSmokes()
	{
		smallSmoke.Stop();
	}
	
	protected override void OnTab (GameObject go)
	{
		// Ignores clicks while a rotate or PlayAnim clip is still running.
		if(IsAnim())return;
		
		base.OnTab (go);
	}
	
	public override void SelectTab (UITabItem tab)
	{
		// Reselecting the current tab does nothing, so no rotation or event fires.
		if(selectTab_==tab)return;
		
		if(selectTab_!=null)
		{
			selectTab_.controller.InActiveTab();
			
			NGUIUtility.SetSprite(GetNormalBtnName(),selectTab_.titleBg);
			// Leaving tab 0 plays the rotation forward and leaving tab 1 plays it in reverse.
			if(selectTab_==tabs[0])
			{
				RunRotate(false);
			}
			else if(selectTab_==tabs[1])
			{
				RunRotate(true);
			}
		
			//关闭按钮
			UIEventListener.Get(closeObj).onClick=OnClose;
			
		}
		else
		{
			RunStandyAnim();
		}		
		
		// The previous tab is deactivated before the new one is activated.
		selectTab_=tab;
		selectTab_.controller.ActiveTab();
		NGUIUtility.SetSprite(GetPressedBtnName(),selectTab_.titleBg);
		
	}

	public void OnHelp(GameObject go)
	{
		// Opens the helper for the key that Start stored.
		WidgetHelperController pWizHelper=WidgetHelperController.Create( 
		                                                                 WidgetHelperManager.GetInstance().GetCurKey());
	}
	
	public void SetMetalluryStandy(AnimationClip anim)
	{
		metalluryStandy=anim;
	}
	public bool IsAnim()
	{
		return isAnim_;
	}
}
