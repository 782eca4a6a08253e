/*
 * Shows a player or sailor name and portrait on NGUI widgets. One flag picks sailor data or player
 * data in every method. Sailor names are language keys, localized and colored by a quality index.
 * Player names are shown as given and colored by nobility level. Portraits come from a sprite name
 * or from the normal or gray atlas.
 */
using UnityEngine;

public class CSNameIconHelper
{
	private const string ATLAS_GRAY_NAME = "Atlas/PlayerIconGrayAtlas";
	private const string ATLAS_NAME = "Atlas/PlayerIconAtlas";
	
	/// <summary>
	/// Each call builds a new helper rather than returning a shared one; the class holds no state,
	/// so any instance works the same.
	/// </summary>
	public static CSNameIconHelper GetInstance()
	{
		return new CSNameIconHelper();
	}
	
	public void SetName(string name,int colorVar,Transform nameTrans,bool isSailor)
	{
		if(isSailor)
		{
			// For sailors, colorVar must be a valid index into sailorQualityColors, or the lookup
			// throws.
			NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(name),nameTrans);
			
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().sailorQualityColors[colorVar],nameTrans);
		}
		else
		{
			NGUIUtility.SetLabelText(name.ToString(),nameTrans);
			
			NGUIUtility.SetLabelColor(ColorsFactory.GetInstance().GetNobilityColor(colorVar),nameTrans);
		}
	}
	
	/// <summary>
	/// Applies the same rules as SetName but returns the colored string instead of writing to a
	/// label, so it can be placed inside longer text.
	/// </summary>
	public string GetName(string name,int colorVar,bool isSailor)
	{
		string nameStr;
		Color nameColor;
		
		if(isSailor)
		{
			nameStr = LanguageManager.GetInstance().GetText(name);
			
			nameColor = ColorsFactory.GetInstance().sailorQualityColors[colorVar];
		}
		else
		{
			nameStr = name.ToString();
			
			nameColor = ColorsFactory.GetInstance().GetNobilityColor(colorVar);
		}
		return NGUIUtility.GetTextWithColor(nameColor,nameStr);
	}
	
	public void SetIcon(int icon,Transform iconTrans,bool isSailor)
	{
		if(isSailor)
		{
			NGUIUtility.SetSprite(GlobalConfig.GetSailorIconNameById(icon),iconTrans);
		}
		else
		{
			NGUIUtility.SetSprite(GlobalConfig.GetPhotoNameById(icon),iconTrans);
		}
	}
	
	/// <summary>
	/// Uses the full-color atlas; SetGrayIcon below differs only in the atlas path, so the same id
	/// can be shown in either state.
	/// </summary>
	public void SetNormalIcon(int icon,Transform iconTrans,bool isSailor)
	{		
		if(isSailor)
		{
			NGUIUtility.SetAtlas(ATLAS_NAME,iconTrans,GlobalConfig.GetSailorIconNameById(icon),false);
		}
		else
		{
			NGUIUtility.SetAtlas(ATLAS_NAME,iconTrans,GlobalConfig.GetPhotoNameById(icon),false);
		}
	}
	
	public void SetGrayIcon(int icon,Transform iconTrans,bool isSailor)
	{		
		if(isSailor)
		{
			NGUIUtility.SetAtlas(ATLAS_GRAY_NAME,iconTrans,GlobalConfig.GetSailorIconNameById(icon),false);
		}
		else
		{
			NGUIUtility.SetAtlas(ATLAS_GRAY_NAME,iconTrans,GlobalConfig.GetPhotoNameById(icon),false);
		}
	}
}
