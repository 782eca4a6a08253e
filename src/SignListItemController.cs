using UnityEngine;

// One sign of the divine panel's list: its name and constellation, locked past the player's sign;
// tapping an open sign shows its star map.
public class SignListItemController : MonoBehaviour
{
	private const string GUI_PATH = "Divine/SignListItem";

	public Transform nameTrans;
	public Transform astrologyTrans;
	public GameObject lockObj;
	public GameObject currentObj;

	private int signId_;

	public static SignListItemController Create(int signId, GameObject parent)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		NGUIUtility.SetParent(go, parent);
		go.transform.localPosition = NGUIUtility.GetRefineVec(go.transform.localPosition, Vector3Flag.z, -1);
		SignListItemController controller = go.GetComponent<SignListItemController>();
		controller.Init(signId);
		return controller;
	}

	private void Init(int signId)
	{
		signId_ = signId;
		// The grid lays its children out by name.
		gameObject.name = signId.ToString();

		SignConfig sign = DivineManager.GetInstance().GetSign(signId);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetSignName(signId)), nameTrans);
		NGUIUtility.SetLabelText(LanguageManager.GetInstance().GetText(GlobalConfig.GetAstrologyName(sign.GetAstrologyId())), astrologyTrans);

		int curSignId = GlobalConfig.CalSignId(PlayerInfo.GetInstance().GetStarId());
		NGUITools.SetActive(lockObj, signId_ > curSignId);
		NGUITools.SetActive(currentObj, signId_ == curSignId);
	}

	public void OnClick()
	{
		if (signId_ > GlobalConfig.CalSignId(PlayerInfo.GetInstance().GetStarId()))
		{
			WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageDivineKey.divine_lock_level.ToString()));
			return;
		}
		MapStarController.Create(signId_);
	}
}
