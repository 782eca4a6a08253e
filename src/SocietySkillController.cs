/*
 * Builds the society skill list in a UIGrid from SocietySkillManager's info list. It refreshes on
 * each enable and on the manager's request-success event, and shows a tip for one failure code.
 * RefreshList ends the previous items, takes a SocietySkillItem already under the grid as a
 * template, clones it once per info, then deactivates the template and repositions the grid.
 * Listeners are keyed by this instance's id so that OnDestroy removes only its own.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コントローラー.
/// </summary>
public class SocietySkillController : MonoBehaviour
{
    public UIGrid uiGrid;

    private List<SocietySkillInfo> infoList_;
    private List<SocietySkillItem> itemList_ = new List<SocietySkillItem>();

    private void Awake()
    {
        SocietySkillManager.GetInstance().GetEvent().AddEventListener(SocietySkillManager.Event_RequestSuccess,
            new GUIEvent.FrameDelegate(OnLoadSuccess), GetInstanceID().ToString());

        SocietySkillManager.GetInstance().GetEvent().AddEventListener(SocietySkillManager.Event_RequestFail,
            new GUIEvent.FrameDelegate(OnLoadFail), GetInstanceID().ToString());
    }

    private void OnDestroy()
    {
        SocietySkillManager.GetInstance().GetEvent().RemoveEventListener(SocietySkillManager.Event_RequestSuccess, GetInstanceID().ToString());
        SocietySkillManager.GetInstance().GetEvent().RemoveEventListener(SocietySkillManager.Event_RequestFail, GetInstanceID().ToString());
    }

    private void OnEnable()
    {
        // Enabling reuses the success handler to rebuild from whatever list the manager already
        // holds.
        OnLoadSuccess(gameObject);
    }

    private void OnLoadSuccess(GameObject go)
    {
        infoList_ = SocietySkillManager.GetInstance().GetInfoList();
        // An empty or missing list is only logged; RefreshList still runs and ends the old items.
        if (infoList_ == null || infoList_.Count == 0)
        {
            Debug.Log("没有Society Skill Info !");
        }
        RefreshList();
    }

    private void OnLoadFail(GameObject go)
    {
        int errNo = SocietySkillManager.GetInstance().GetReqFailedSc();
        // Only code 1052 gets a tip; 0 and all other codes are ignored.
        if (errNo != 0 )
        {
            switch(errNo)
            {
                case 1052:
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_shiphead_roll_rick_timecd"));
                    break;
                default:
                    break;
            }
        }
    }

    private void RefreshList()
    {
        // Previous clones are ended first; the template is never added to itemList_.
        foreach (SocietySkillItem item in itemList_)
        {
            item.End();
        }
        itemList_.Clear();

        GameObject prefab = null;
        // Inactive children are included so that the template, deactivated at the end of the last
        // refresh, is found; every match is activated and the last one becomes the template.
        SocietySkillItem[] items = uiGrid.gameObject.GetComponentsInChildren<SocietySkillItem>(true);
        foreach (SocietySkillItem item in items)
        {
            prefab = item.gameObject;
            prefab.SetActive(true);
        }
        

        if (infoList_ != null)
        {
            foreach (SocietySkillInfo skillInfo in infoList_)
            {
                Debug.Log("object message infoList_");
                // Clones copy the template while it is active, so each clone starts active.
                GameObject newGameObject = (GameObject)GameObject.Instantiate(prefab);
                NGUIUtility.SetParent(newGameObject, uiGrid.gameObject);
                newGameObject.transform.parent = uiGrid.transform;

                SocietySkillItem controller = newGameObject.GetComponent<SocietySkillItem>();
                controller.Init(skillInfo);
                itemList_.Add(controller);
            }
        }


        // The template is hidden again so that only the clones show in the grid.
        prefab.SetActive(false);
        uiGrid.Reposition();
    }

}
