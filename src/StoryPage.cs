/*
 * Page for a story chapter. OpenPage asks the GUI helper to open the chapter transcript lazily,
 * elite or not. When that is done, FinishOpenPage opens the friend inquiry view if a friend was
 * given.
 */
using UnityEngine;

public class StoryPage : BaseCustomPage
{
	private int chapterId_;
	private AbilityInfo inquireFriend_;
	/// <summary>
	/// Stays false for the two shorter constructors.
	/// </summary>
	private bool isElite_ = false;
	
	public StoryPage(int chapterId)
	{
		chapterId_ = chapterId;
		inquireFriend_ = null;
	}
	
	public StoryPage(int chapterId, AbilityInfo inquireFriend)
	{
		chapterId_ = chapterId;
		inquireFriend_ = inquireFriend;
	}
	
	public StoryPage(int chapterId, AbilityInfo inquireFriend, bool isElite)
	{
		chapterId_ = chapterId;
		inquireFriend_ = inquireFriend;
		isElite_ = isElite;
	}
	
	public void OpenPage()
	{		
		GUIHelpManager.GetInstance().LazyOpenTranscript(chapterId_, isElite_, FinishOpenPage);
	}	
	
	public void FinishOpenPage() {
		if(inquireFriend_ != null) {
			InquireFriendController.Create(inquireFriend_);
		}
	}
	
	public void SetChapterId(int id) {
		chapterId_ = id;
	}
}
