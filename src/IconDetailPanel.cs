/*
 * Detail panel for an icon requirement that adds one extra row when the icon needs a sailor.
 * GetRequireCount counts that row, and RefreshDetail fills it at curIndex with the sailor's name.
 * The row turns red when the sailor check fails; otherwise it counts as met through availCount_.
 */
using UnityEngine;

public class IconDetailPanel : RequireDetailPanel {

	private IconConfig iconConfig_;

	public static IconDetailPanel Create(GameObject prePanel, RequireConfig iconConfig, IconSelectItemController iconSelectItem) {
		GameObject go = Instantiate(prePanel) as GameObject;

		IconDetailPanel controller = go.GetComponent<IconDetailPanel>();
		controller.Init(iconConfig, iconSelectItem);
		
		return controller;
	}

	public void Init(RequireConfig iconConfig, IconSelectItemController iconSelectItem) {
		// Both overrides use the cast result without a check, so the config passed in must be an
		// IconConfig.
		iconConfig_ = iconConfig as IconConfig;
		base.Init(iconConfig);
	}
	
	protected override void RefreshDetail(int curIndex, UILabel[] labelArray) {
		IconConfigHelper helper = new IconConfigHelper();

		if(iconConfig_.needSailor_) {
			SailorInfo sailorInfo = SailorTokenManager.GetInstance().GetSailorByIcon(iconConfig_.id_);

			string text = LanguageManager.GetInstance().GetText("dialog_icon_need_sailor");
			// The localized text must contain a {0} placeholder for the sailor's local name.
			text = string.Format(text, sailorInfo.GetLocalName());

			labelArray[curIndex].text = text;
			if(!helper.CheckNeedSailor(iconConfig_)) {
				labelArray[curIndex].color = UnityEngine.Color.red;
			} else {
				availCount_++;
			}
		}
	}

	protected override int GetRequireCount(RequireConfig config) {
		if(iconConfig_.needSailor_) {
			return base.GetRequireCount(config) + 1;
		}else {
			return base.GetRequireCount(config);
		}
	}
}
