using UnityEngine;

public class ImageWordsShift : MonoBehaviour
{
	// sprites whose picture holds words: each shows its language's sprite, named with the
	// language suffix, where the atlas has one
	public UISprite[] sprites;

	private string[] originNames_;

	public void Refresh()
	{
		if (sprites == null)
		{
			return;
		}

		if (originNames_ == null)
		{
			originNames_ = new string[sprites.Length];
			for (int i = 0; i < sprites.Length; i++)
			{
				originNames_[i] = sprites[i] != null ? sprites[i].spriteName : string.Empty;
			}
		}

		string suffix = LanguageManager.GetInstance().GetLanguageSuffix();
		for (int i = 0; i < sprites.Length; i++)
		{
			UISprite sprite = sprites[i];
			if (sprite == null)
			{
				continue;
			}

			string name = originNames_[i] + suffix;
			if (sprite.atlas != null && sprite.atlas.GetSprite(name) != null)
			{
				sprite.spriteName = name;
			}
			else
			{
				sprite.spriteName = originNames_[i];
			}
		}
	}
}
