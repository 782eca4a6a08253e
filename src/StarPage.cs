using UnityEngine;

// Reopens the divine panel on the star map of a sign, once the player is back from a star battle.
public class StarPage : BaseCustomPage
{
	private int signId_;

	// signId is the x100 form, GlobalConfig.CalChapterId(starId).
	public StarPage(int signId)
	{
		signId_ = signId;
	}

	public void OpenPage()
	{
		GUIHelpManager.GetInstance().LazyOpenStar(signId_);
	}
}
