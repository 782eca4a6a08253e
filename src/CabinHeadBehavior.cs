/*
 * Sets up the ship header at start. From 18:00 to before 06:00 local time, it swaps the cloud and
 * sky materials to night versions and tints the 3D UI camera. It decides whether the friend social
 * box is visible, and then shows the next expansion level.
 */
using UnityEngine;
using System;

public class CabinHeadBehavior : MonoBehaviour 
{
	public Renderer cloudRenderer;
	public Material cloudNightMat;

	public Renderer skyRenderer;
	public Material skyNightMat;
	
	public Color nightBgColor;
	
	public LanguageBasicTextPair expandInfoTxt;
	public GameObject friendSocialBox;
	public GameObject expandInfoObj;

	private void Start()
	{
		System.DateTime time = System.DateTime.Now;
		int hour = time.Hour;
		
		// Local hour 5 or 18 selects night; 6 through 17 keep the day look.
		if (6 > hour || hour >= 18)
		{
			cloudRenderer.material = cloudNightMat;
			skyRenderer.material = skyNightMat;
			
			Camera bgCamera = UIManager.GetInstance().camera3D_;
			
			if (bgCamera != null)
			{
				bgCamera.backgroundColor = nightBgColor;
			}
		}

		if (friendSocialBox != null)
		{
			if (HTSceneManager.GetInstance().isPeepMode)
			{
				// In peep mode, the box is shown when the config flag is 0, when IsFriend holds,
				// or when not in friend peep mode; otherwise, and outside peep mode, it is hidden.
				if (GlobalConfigManager.FriendOnlyStealAvailable == 0 || FriendManager.GetInstance().IsFriend())
				{
					friendSocialBox.SetActive(true);
				}
				else if (!FriendManager.GetInstance().IsFriendPeepMode())
				{
					friendSocialBox.SetActive(true);
				}
				else
				{
					friendSocialBox.SetActive(false);
				}

			}
			else
			{
				friendSocialBox.SetActive(false);
			}

		}
		
		RefreshExpandInfo();
	}

	public void RefreshExpandInfo()
	{
		if (FriendManager.GetInstance().IsFriendPeepMode())
		{
			if (expandInfoObj != null)
			{
				expandInfoObj.SetActive(false);
			}
			return;
		}

		int level = PlayerManager.GetInstance().FindNextExpand(PlayerInfo.GetInstance().GetLevel());
		
		// -1 means no further expansion level, so the info object is hidden.
		if (level == -1)
		{
			if (expandInfoObj != null)
			{
				expandInfoObj.SetActive(false);
			}
			return;
		}
		
		expandInfoTxt.Refresh(level.ToString());
	}
}
