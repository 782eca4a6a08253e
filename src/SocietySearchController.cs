/*
 * Runs the society search tab. The search button sends the typed name to SocietyManager, and when
 * the search-info event arrives the result list is rebuilt as clones of a template row under its
 * UIGrid. Clones are tracked in itemArray, so each rebuild and each disable destroys the earlier
 * results; disabling also clears the input.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocietySearchController : MonoBehaviour
{
    public SocietyRankItem searchItemPrefab; // Reference to the prefab
    public GameObject btnSocietySearch;
    public UIInput labInput;
    public LanguageSocietyTextPair tagSocietyName;
    public LanguageSocietyTextPair tagSocietySearch;
    public LanguageSocietyTextPair tagSocietySearchTip;

    public bool societyRankDirty = true;

    private List<GameObject> itemArray = new List<GameObject>();

    public void Awake()
    {
        UIEventListener.Get(btnSocietySearch).onClick = OnSocietySearchEventHandler;

        SocietyManager.GetInstance().AddEventListener("SOCIETY_OPEN_SEARCH_INFO_EVENT", delegate
		{
            UpdateSocietySearchPage();
		}, GetInstanceID().ToString());

        tagSocietyName.Refresh();
        tagSocietySearch.Refresh();
        tagSocietySearchTip.Refresh();
    }

    public void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_OPEN_SEARCH_INFO_EVENT", GetInstanceID().ToString());
    }

    public void OnDisable()
    {
        labInput.text = string.Empty;
        PurgeChildren();
    }

    void OnSocietySearchEventHandler(GameObject go)
    {
        // Empty input shows a tip and sends no request.
        if (string.IsNullOrEmpty(labInput.text))
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_search_name_empty_tip"));
            return;
        }
        SocietyManager.GetInstance().PullSocietySearchInfo(labInput.text);
    }

    private void UpdateSocietySearchPage()
    {
        // Old rows are removed and the scroll is reset before the new results are checked, so an
        // empty result both clears the list and shows the tip.
        PurgeChildren();

        UIDraggablePanel upp = GetComponentInChildren<UIDraggablePanel>();
        upp.SetDragAmount(0, 0, false);

        List<SocietyRankInfo > societyRank = SocietyManager.GetInstance().GetSocietySearchInfo();
        int count = societyRank.Count;

        if (count == 0)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("society_dont_search_target_tip"));
            return;
        }

        // Setup the Grid
        var prefab = searchItemPrefab.gameObject;
        // The template's parent is the grid, and the grid's parent holds the draggable panel;
        // clones are added beside the template.
        var grid = prefab.transform.parent.gameObject.GetComponent<UIGrid>();
        grid.gameObject.transform.parent.gameObject.GetComponent<UIDraggablePanel>().repositionClipping = true;

        // Create the list items
        GameObject go = null;
        for (var i = 0; i < count; i++)
        {
            go = NGUITools.AddChild(grid.gameObject, prefab);
            itemArray.Add(go);

            go.GetComponent<SocietyRankItem>().UpdateItem(societyRank[i]);
            // Each clone is activated only after UpdateItem has filled it.
            go.SetActive(true);
        }

        // repositionNow lays the grid out on its next update rather than at once.
        grid.repositionNow = true;
        societyRankDirty = false;
    }

    private void PurgeChildren()
    {
        if (itemArray.Count > 0)
        {
            foreach (GameObject go in itemArray)
            {
                // Only tracked clones are destroyed; the template itself never enters itemArray.
                Destroy(go);
            }

            itemArray.Clear();
        }
    }
}
