/*
 * Copies a CabinNameInfo's color and text onto the name label, and onto the level label when one
 * is assigned.
 */
using UnityEngine;

public class CabinNameBehavior : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	
	public void SetName(CabinNameInfo nameInfo)
	{
		nameLabel.color = nameInfo.clr;
		nameLabel.text = nameInfo.name;
		
		if (levelLabel != null)
		{
			levelLabel.color = nameInfo.clr;
			levelLabel.text = nameInfo.level;
		}
		
	}

}
