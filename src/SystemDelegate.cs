/*
 * Shared callback signatures: StepsPage queues VoidDelegate steps, and the other types pass a
 * string, JSON value, texture, game object or bool.
 */
using MiniJson;
using UnityEngine;

//委托类型定义
public class SystemDelegate {
	public delegate void StringDelegate(string str);
	
	public delegate void NetDelegate(JsonValue json);
	
	public delegate void TexDelegate(Texture2D tex);
	
	public delegate void GoDelegate(GameObject go);
	
	public delegate void VoidDelegate();
	
	public delegate bool VoidBoolDelegate();
	
	public delegate void BoolDelegate(bool isBool);
}
