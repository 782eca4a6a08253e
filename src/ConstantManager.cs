/// <summary>
/// Language keys for chat labels and notices, each equal to its own name in lower case.
/// ChatContentListItemController resolves the four channel keys through LanguageManager to title a
/// message. The others are named for sending, input, society membership, the private-chat limit,
/// illegal characters, chat level and message length.
/// </summary>
public class ConstantManager
{
	public const string DIALOG_LABEL_WORLD_CHAT = "dialog_label_world_chat";
	public const string DIALOG_LABEL_PRIVATE_CHAT = "dialog_label_private_chat";
	public const string DIALOG_LABEL_UNION_CHAT = "dialog_label_union_chat";
	public const string DIALOG_LABEL_SYSTEM_CHAT = "dialog_label_system_chat";
	public const string DIALOG_LABEL_SEND = "dialog_label_send";
	public const string DIALOG_CHAT_INPUT_NOTIFY = "dialog_chat_input_notify";
	public const string DIALOG_CHAT_NOT_JOIN_SOCIETY = "dialog_chat_not_join_society";
	public const string DIALOG_CHAT_PRIVATE_CHAT_LIMIT_NOTIFY = "dialog_chat_private_chat_limit_notify";
	public const string DIALOG_ILLEGAL_CHARACTER = "dialog_illegal_character";
	public const string DIALOG_CHATTING_NO_ENOUGH_LEVEL = "dialog_chatting_no_enough_level";
	public const string DIALOG_FRIEND_SEND_MSG_FULL_WORD_NOTIFY = "dialog_friend_send_msg_full_word_notify";
}
