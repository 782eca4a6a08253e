/*
 * Activates only the objects whose language matches the app language reported by GamePlatform and
 * hides the rest, once, at the end of the frame after Awake.
 */
using System.Collections;
using UnityEngine;

public class LangObjectSelect : MonoBehaviour
{
    [System.Serializable]
    public class LangSelectItem
    {
        public SystemLanguage langId;
        public GameObject obj;
    }

    public LangSelectItem[] items = new LangSelectItem[0];

    private void Awake()
    {
        StartCoroutine(WaitFrame());
    }

    IEnumerator WaitFrame()
    {
        yield return new WaitForEndOfFrame();
        // Several items may share a language, and all of them are activated.
        foreach(LangSelectItem item in items)
        {
            if (GamePlatform.GetInstance().GetAppLanguage() == item.langId)
            {
                item.obj.SetActive(true);
            }
            else
            {
                item.obj.SetActive(false);
            }
        }
    }

}
