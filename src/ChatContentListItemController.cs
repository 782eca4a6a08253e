/*
 * Builds one chat row from a prefab and fills its four labels from a ChatInfo. Create instantiates
 * the prefab, parents it through NGUIUtility, adjusts its z and calls Init. Init writes the
 * bracketed channel title, the speaker line, the content and the time. End detaches the row and
 * destroys it.
 */
using UnityEngine;

// One chat message in a chat table: its channel, who said it, the text and the time.
public class ChatContentListItemController : MonoBehaviour
{
	private const string GUI_PATH = "GUI/Chat/ChatContentListItem";
	private const string CHANNEL_FORMAT = "[{0}]";
	private const string NAME_FORMAT = "{0}:";
	private const string PRIVATE_NAME_FORMAT = "{0} > {1}:";

	public Transform channelTrans;
	public Transform nameTrans;
	public Transform contentTrans;
	public Transform timeTrans;

	private ChatInfo chat_;

	// The table orders its rows by name, so the caller names each row by its place.
	public static ChatContentListItemController Create(ChatInfo chat, string name, GameObject parent)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load(GUI_PATH));
		obj.name = name;
		NGUIUtility.SetParent(obj, parent);
		// Done after SetParent, so the adjusted z is a local value under the new parent.
		obj.transform.localPosition = NGUIUtility.GetRefineVec(obj.transform.localPosition, Vector3Flag.z, -1);
		ChatContentListItemController controller = obj.GetComponent<ChatContentListItemController>();
		controller.Init(chat);
		return controller;
	}

	private void Init(ChatInfo chat)
	{
		chat_ = chat;
		NGUIUtility.SetLabelText(string.Format(CHANNEL_FORMAT, LanguageManager.GetInstance().GetText(GetChannelKey())), channelTrans);

		// A system message gets an empty name label. A private chat shows sender > receiver, and
		// every other type shows the sender and a colon: sender A gives "A:".
		string name = string.Empty;
		switch (chat_.GetChatType())
		{
		case ChatType.System:
			break;
		case ChatType.PrivateChat:
			name = string.Format(PRIVATE_NAME_FORMAT, chat_.GetFromName(), chat_.GetToName());
			break;
		default:
			name = string.Format(NAME_FORMAT, chat_.GetFromName());
			break;
		}
		NGUIUtility.SetLabelText(name, nameTrans);
		NGUIUtility.SetLabelText(chat_.GetContent(), contentTrans);
		NGUIUtility.SetLabelText(chat_.GetTimeStr(), timeTrans);
	}

	private string GetChannelKey()
	{
		// Society, System and PrivateChat have their own key; World and any other value fall to
		// the world key.
		switch (chat_.GetChatType())
		{
		case ChatType.Society:
			return ConstantManager.DIALOG_LABEL_UNION_CHAT;
		case ChatType.System:
			return ConstantManager.DIALOG_LABEL_SYSTEM_CHAT;
		case ChatType.PrivateChat:
			return ConstantManager.DIALOG_LABEL_PRIVATE_CHAT;
		default:
			return ConstantManager.DIALOG_LABEL_WORLD_CHAT;
		}
	}

	public void End()
	{
		// Unparented first because Destroy takes effect only at frame end; until then the old
		// parent would still hold the row as a child.
		transform.parent = null;
		Destroy(gameObject);
	}
}
