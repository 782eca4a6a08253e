/*
 * Collects static helpers for files under Unity's persistent data path, JSON loading and saving,
 * building objects in the scene, text checks and time conversion. Paths are built in one chain:
 * GetWritablePath joins a relative name to the data folder, GetLocalFilePath adds the extension
 * chosen by SystemConstant.DEVELOP_MODE, and GetConfigPath puts configs under Config/. On a
 * missing or unparsable file the readers give null text or JsonNull, so callers test IsNull
 * instead of catching; the writers create missing folders and let write errors reach the caller.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using MiniJson;

public static class HTUtility
{
	private const string CONFIG_FOLDER = "Config/";
	private const string CONFIG_EXT = ".json";
	private const string NORMAL_EXT = ".json";
	private const string CRYPT_EXT = ".bjs";
	private const string BATTLE_LOG_FORMAT = "BattleLog/{0}";
	private const string SPECIAL_CHARS = "\"'[]<>";

	/// <summary>
	/// ToDataTime counts milliseconds from here, so its results are in UTC; for example, 1000 gives
	/// one second past the epoch.
	/// </summary>
	private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// files

	public static string GetWritablePath(string fileName)
	{
		// A plain '/' join; fileName may hold subfolders such as Config/ or BattleLog/, which the
		// writers create when they are missing.
		return Application.persistentDataPath + "/" + fileName;
	}

	// The text of the file, or null when it is missing or unreadable.
	public static string ReadFile(string path)
	{
		// Both the existence check and the read are inside the try, since the file can vanish
		// between them or be locked; any failure is logged and reported as null, the same as a
		// missing file.
		try
		{
			if (!File.Exists(path))
			{
				return null;
			}
			return File.ReadAllText(path, Encoding.UTF8);
		}
		catch (Exception e)
		{
			Debug.Log("[HTUtility] ReadFile: " + path + " " + e.Message);
			return null;
		}
	}

	public static void WriteFile(string path, string content)
	{
		// A subfolder that was never written, or was removed by RemoveConfigs, would otherwise
		// make the write throw.
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllText(path, content ?? string.Empty, Encoding.UTF8);
	}

	public static string WriteBytesToFile(byte[] bytes, string fileName)
	{
		string path = GetWritablePath(fileName);
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		File.WriteAllBytes(path, bytes);
		return path;
	}

	// The parsed JSON, or null when the text is not JSON.
	public static JsonValue ToJsonValue(string content)
	{
		// ToObject already maps bad text to JsonNull; this turns that into a real null, so callers
		// must compare with null rather than call IsNull.
		JsonValue json = JsonUtility.ToObject(content);
		if (json.IsNull())
		{
			return null;
		}
		return json;
	}

	// A local save in the writable folder: NAME.json in develop mode, NAME.bjs otherwise.
	public static JsonValue ReadJsonFromFile(string name)
	{
		// A missing or unreadable file gives JsonNull, and malformed text also gives JsonNull
		// through ToObject.
		string content = ReadFile(GetLocalFilePath(name));
		if (content == null)
		{
			return JsonNull.GetInstance();
		}
		return JsonUtility.ToObject(content);
	}

	public static void WriteJsonToFile(JsonValue json, string name)
	{
		WriteFile(GetLocalFilePath(name), JsonUtility.ToString(json));
	}

	private static string GetLocalFilePath(string name)
	{
		// Both extensions are read and written here as the same UTF-8 JSON text; only the file
		// name differs between modes.
		return GetWritablePath(name + (SystemConstant.DEVELOP_MODE ? NORMAL_EXT : CRYPT_EXT));
	}

	// configs: synced ones under the writable folder, bundled settings under Resources

	public static JsonValue LoadJsonConfig(string name)
	{
		string content = ReadFile(GetConfigPath(name));
		if (content == null)
		{
			Debug.Log("[HTUtility] LoadJsonConfig: no config " + name);
			return JsonNull.GetInstance();
		}
		return JsonUtility.ToObject(content);
	}

	public static void SaveJsonConfig(string name, JsonValue json)
	{
		WriteFile(GetConfigPath(name), JsonUtility.ToString(json));
	}

	public static void RemoveConfigs()
	{
		// Deletes the whole Config folder with every synced config in it; later LoadJsonConfig
		// calls log and return JsonNull until the configs are saved again.
		string dir = GetWritablePath(CONFIG_FOLDER);
		try
		{
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
		}
		catch (Exception e)
		{
			Debug.Log("[HTUtility] RemoveConfigs: " + e.Message);
		}
	}

	private static string GetConfigPath(string name)
	{
		return GetWritablePath(CONFIG_FOLDER + name + CONFIG_EXT);
	}

	public static JsonValue LoadJsonSetting(string name)
	{
		TextAsset asset = Resources.Load(name) as TextAsset;
		if (asset == null)
		{
			Debug.Log("[HTUtility] LoadJsonSetting: no setting " + name);
			return JsonNull.GetInstance();
		}
		return JsonUtility.ToObject(asset.text);
	}

	// battle logs: one file each, named by the time they were saved

	public static string SaveBattleLogToLocal(JsonValue logJson, long time)
	{
		// A name that is taken gets a counter suffix: with time 123, if BattleLog/123 exists it
		// tries BattleLog/123_1, then BattleLog/123_2, until one is free.
		string name = string.Format(BATTLE_LOG_FORMAT, time);
		int index = 0;
		while (File.Exists(GetLocalFilePath(name)))
		{
			++index;
			name = string.Format(BATTLE_LOG_FORMAT, time + "_" + index);
		}
		// Objects and arrays are serialized; a string holding JSON, plain or escaped, is written
		// raw, and the ToObjectFromJS call in LoadBattleLog reads either form back.
		string content = logJson.IsObject() || logJson.IsArray() ? JsonUtility.ToString(logJson) : logJson.GetString();
		WriteFile(GetLocalFilePath(name), content);
		// The returned name has no extension; it is the key that LoadBattleLog and RemoveBattleLog
		// take.
		return name;
	}

	public static JsonValue LoadBattleLog(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return JsonNull.GetInstance();
		}
		string content = ReadFile(GetLocalFilePath(name));
		if (content == null)
		{
			return JsonNull.GetInstance();
		}
		return JsonUtility.ToObjectFromJS(content);
	}

	public static void RemoveBattleLog(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		try
		{
			File.Delete(GetLocalFilePath(name));
		}
		catch (Exception)
		{
			Debug.Log("fail to remove the file " + name);
		}
	}

	// objects

	// A copy of the prefab under parent, keeping the prefab's own local position, rotation and scale.
	public static GameObject BuildPrefab(GameObject prefab, Transform parent)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		Transform t = go.transform;
		// Unity keeps the world pose when the parent changes, so the prefab's local values are
		// saved before and written back after, making them relative to the new parent.
		Vector3 position = t.localPosition;
		Quaternion rotation = t.localRotation;
		Vector3 scale = t.localScale;
		t.parent = parent;
		t.localPosition = position;
		t.localRotation = rotation;
		t.localScale = scale;
		return go;
	}

	public static GameObject BuildPrefab(string path, Transform parent)
	{
		return BuildPrefab(Resources.Load(path) as GameObject, parent);
	}

	public static void ClearChildren(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		Transform t = go.transform;
		// Walks backward because detaching a child shifts the later indexes. Detaching before
		// Destroy, which only runs at the end of the frame, empties go at once.
		for (int i = t.childCount - 1; i >= 0; --i)
		{
			Transform child = t.GetChild(i);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public static void ChangeLayer(GameObject go, string layerName, bool isRecursive)
	{
		if (go == null)
		{
			return;
		}
		SetLayer(go.transform, LayerMask.NameToLayer(layerName), isRecursive);
	}

	private static void SetLayer(Transform t, int layer, bool isRecursive)
	{
		t.gameObject.layer = layer;
		if (!isRecursive)
		{
			return;
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			SetLayer(t.GetChild(i), layer, true);
		}
	}

	public static void EnableCollider(Transform t)
	{
		if (t == null)
		{
			return;
		}
		// Passing true also reaches colliders on inactive children, so they are already enabled
		// when those objects become active.
		foreach (Collider c in t.gameObject.GetComponentsInChildren<Collider>(true))
		{
			c.enabled = true;
		}
	}

	// newTrans takes oldTrans's place, name and local transform, and oldTrans is destroyed.
	public static void UIReplace(Transform oldTrans, Transform newTrans)
	{
		if (oldTrans == null || newTrans == null)
		{
			return;
		}
		newTrans.parent = oldTrans.parent;
		newTrans.localPosition = oldTrans.localPosition;
		newTrans.localRotation = oldTrans.localRotation;
		newTrans.localScale = oldTrans.localScale;
		newTrans.gameObject.name = oldTrans.gameObject.name;
		// Detached first so the parent no longer lists oldTrans before its deferred Destroy runs.
		oldTrans.parent = null;
		UnityEngine.Object.Destroy(oldTrans.gameObject);
	}

	// Moves t under parent, keeping where it stands in the world.
	public static void WorldAssignParent(Transform t, Transform parent)
	{
		Vector3 position = t.position;
		Quaternion rotation = t.rotation;
		t.parent = parent;
		t.position = position;
		t.rotation = rotation;
	}

	// text

	// Wide (CJK and other full-width) characters count two, others one.
	public static int CalStandardLength(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return 0;
		}
		int length = 0;
		foreach (char c in text)
		{
			// Any char above 0xFF counts two and Latin-1 counts one: "ab中" gives 1 + 1 + 2 = 4.
			length += c > 0xff ? 2 : 1;
		}
		return length;
	}

	/// <summary>
	/// Only ASCII letters and digits pass: "abc1" is true, while "a_b", accented letters and empty
	/// text are false.
	/// </summary>
	public static bool IsOnlyChar(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		foreach (char c in text)
		{
			if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')))
			{
				return false;
			}
		}
		return true;
	}

	// Trimmed, without control characters, quotes and markup brackets; a backslash stays (the chat refuses it).
	public static string EscapeSpecialString(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder(text.Length);
		// Trim runs first, then characters are dropped: "  <Hi>'s " becomes "His".
		foreach (char c in text.Trim())
		{
			if (char.IsControl(c) || SPECIAL_CHARS.IndexOf(c) >= 0)
			{
				continue;
			}
			sb.Append(c);
		}
		return sb.ToString();
	}

	// time

	public static string GetStandardFileTime()
	{
		// Local time as 14 digits from year to second, so these strings sort in time order.
		return DateTime.Now.ToString("yyyyMMddHHmmss");
	}

	public static DateTime ToDataTime(long milliseconds)
	{
		return EPOCH.AddMilliseconds(milliseconds);
	}
}
