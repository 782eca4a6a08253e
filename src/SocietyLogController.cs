/*
 * Rebuilds the society log list whenever SocietyManager reports fetched logs, and clears it when
 * the player quits the society. Listeners are added in Awake and removed in OnDestroy under this
 * component's instance ID. Rows are cloned from a hidden template and tracked in logItemObjs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SocietyLogController : MonoBehaviour
{
    public GameObject preLogItem;
    public UIGrid container;
    public GameObject contentObj;

    private List<GameObject> logItemObjs = new List<GameObject>();

    void Awake()
    {
		SocietyManager.GetInstance().AddEventListener("SOCIETY_GET_LOG_SUCCESS_EVENT", new CSharpEventCallback(OnPostGetLog), GetInstanceID().ToString());
        SocietyManager.GetInstance().AddEventListener("SOCIETY_QUIT_SUCCESS_EVENT", new CSharpEventCallback(OnQuitEventHandler), GetInstanceID().ToString());
		preLogItem.SetActive(false);
    }

    void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_GET_LOG_SUCCESS_EVENT", GetInstanceID().ToString());
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_QUIT_SUCCESS_EVENT", GetInstanceID().ToString());
    }

    private void OnPostGetLog()
	{
		for (int i = 0; i < logItemObjs.Count; i++)
		{
			// Old rows are destroyed immediately so they are gone before the grid repositions in
			// this same frame.
			DestroyImmediate(logItemObjs[i]);
		}

		logItemObjs.Clear();

		SocietyLogInfo logInfo = SocietyManager.GetInstance().GetSocietyLogInfo();
		Queue<MiniJson.JsonValue> logs = logInfo.GetLogs();
        MiniJson.JsonValue[] array = new MiniJson.JsonValue[logs.Count];
        logs.CopyTo(array, 0);

		// Queue.CopyTo copies from head to tail, so walking backwards lists the last enqueued log
		// first. Null entries and entries without text are skipped.
		for (int i = array.Length - 1; i >= 0; i--)
		{
			MiniJson.JsonValue log = array[i];
			if (log.IsNull())
				continue;

			string desc = logInfo.GetDesc(log);
			if (string.IsNullOrEmpty(desc))
				continue;

			GameObject logObj = NGUITools.AddChild(container.gameObject, preLogItem);
			string text = contentObj.name;
			// The name of contentObj locates the matching label inside each clone.
			UILabel content = logObj.transform.Find(text).GetComponent<UILabel>();
            content.text = desc;
			logObj.SetActive(true);
			logObj.name = i.ToString();
			logItemObjs.Add(logObj);
		}

		container.repositionNow = true;
	}

    private void OnQuitEventHandler()
    {
		for (int i = 0; i < logItemObjs.Count; i++)
		{
			Destroy(logItemObjs[i]);
		}

		logItemObjs.Clear();
	}
}
