/*
 * Fills an infinite scroller with the society ranking list from SocietyManager, on Start and again
 * whenever the rank-info event fires. The listener is keyed by this instance's id so that
 * OnDestroy removes exactly that listener.
 */
using System.Collections.Generic;
using UnityEngine;

public class SocietyRankController : MonoBehaviour
{
    private List <SocietyRankInfo> societyRanks;
    private UIDraggablePanel draggablePanel;

    public UIInfiniteScroller scroller;

    public void Awake()
    {
        SocietyManager.GetInstance().AddEventListener("SOCIETY_OPEN_RANK_INFO_EVENT", delegate
		{
            UpdateSocietyRankPage();
		}, GetInstanceID().ToString());


        draggablePanel = GetComponentInChildren <UIDraggablePanel>();
    }

    public void Start()
    {
        UpdateSocietyRankPage();
    }

    public void OnDisable()
    {
        // The drag amount is reset on disable so the list reopens at its start.
        draggablePanel.SetDragAmount(0, 0, false);
    }

    public void OnDestroy()
    {
        SocietyManager.GetInstance().RemoveEventListener("SOCIETY_OPEN_RANK_INFO_EVENT", GetInstanceID().ToString());
    }

    private void UpdateSocietyRankPage()
    {
        societyRanks = SocietyManager.GetInstance().GetSocietyRankInfo();
        int count = societyRanks.Count;

        // An empty list returns early and leaves the scroller's earlier total and handler as they
        // were.
        if (count == 0)
        {
            return;
        }

        scroller.total = count;
        scroller.onAddItemEventHandler = delegate(GameObject go, int index){
            // Slots at or beyond the captured count are left untouched.
            if (index >= count)
            {
                 return;
            }
            go.GetComponent<SocietyRankItem>().UpdateItem(societyRanks[index]);
        };
        scroller.Reposition();
    }
}
