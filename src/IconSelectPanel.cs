/*
 * Popup that lists every configured icon in a two-row grid that scrolls horizontally. Create loads
 * the prefab from Resources and runs Init. Init measures the spacing from three sample objects,
 * sorts the configs, spawns a cell for each config and then hides the samples. The panel tracks
 * one selected cell through SelectItem, tweens the drag panel toward the current icon on the next
 * frame, and refreshes every cell on resume.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;


public class IconSelectPanel : UIRootComponent
{
    const string GUI_PATH = "GUI/User/IconSelectPanel";
    const float TIME_MOVE = 0.5f;

    public UILabel closeLabel_;
    public UILabel titleLabel_;

    public GameObject preIconSelectItem;
    public GameObject sample1;
    public GameObject sample2;
    public GameObject sample3;

    protected List<IconSelectItemController> items_ = new List<IconSelectItemController>();
    protected IconSelectItemController selectItem_;

    /// <summary>
    /// These are set in Init: the column gap from the x positions of sample1 and sample2, and the
    /// row gap from the y positions of sample1 and sample3.
    /// </summary>
    private float columnDist_;
    private float rowDist_;

    public static IconSelectPanel Create()
    {
        GameObject prefab = (UnityEngine.GameObject)UnityEngine.Resources.Load(GUI_PATH);
        GameObject panelObj = (GameObject)GameObject.Instantiate(prefab);

        IconSelectPanel iconSelectPanel = panelObj.GetComponent<IconSelectPanel>();
        iconSelectPanel.Init();

        return iconSelectPanel;
    }

    public void Init()
    {
        closeLabel_.text = LanguageManager.GetInstance().GetText("dialog_button_enter");

        titleLabel_.text = LanguageManager.GetInstance().GetText("dialog_icon_select_title");

        columnDist_ = sample2.transform.localPosition.x - sample1.transform.localPosition.x;
        rowDist_ = sample3.transform.localPosition.y - sample1.transform.localPosition.y;

        IconConfig[] configs = IconManager.GetInstance().GetIconConfigArray();
        float baseX = 0;
        float baseY = 0;

        // Array.Sort uses IconConfig's own comparison and throws InvalidOperationException if the
        // type has none.
        Array.Sort(configs);

        for (int i = 0; i < configs.Length; i++)
        {
            IconConfig iconConfig = configs[i];

            IconSelectItemController newItem = IconSelectItemController.Create(preIconSelectItem, iconConfig, this);
            Transform newItemTrans = newItem.transform;

            newItemTrans.localScale = sample1.transform.localScale;
            Vector3 localPos = newItemTrans.localPosition;
            localPos.x = sample1.transform.localPosition.x + baseX;
            localPos.y = sample1.transform.localPosition.y + baseY;
            newItemTrans.localPosition = localPos;

            // Each cell's object is named with its order and id, so the cells can be told apart in
            // the scene hierarchy.
            newItemTrans.gameObject.name = iconConfig.order_ + " " + iconConfig.id_;
            items_.Add(newItem);

            // Even indices fill the first row and odd indices the second, and the column advances
            // after each odd index. Indices 0 to 3 land at (0,0), (0,row), (col,0) and (col,row).
            if (i % 2 == 0)
            {
                baseY = rowDist_;
            }
            else
            {
                baseY = 0;
                baseX += columnDist_;
            }
        }

        // The samples serve only as layout references, so they are hidden once they have been
        // measured.
        sample1.SetActive(false);
        sample2.SetActive(false);
        sample3.SetActive(false);
    }

    public override void NextFrame()
    {
        MoveToCurrent();
    }

    private void MoveToCurrent()
    {
        int icon = PlayerInfo.GetInstance().GetIcon();
        // Only icon ids above 8 trigger the scroll. Negating the selected cell's x moves the drag
        // panel so that the cell sits at the panel origin. This relies on a cell matching the
        // current icon having set selectItem_ during Init.
        if (icon > 8)
        {
            float newPosX = -selectItem_.transform.localPosition.x;

            HOTween.To(dragPanel, TIME_MOVE,
                new TweenParms()
                    .Prop("Move", new Vector3(newPosX, 0, 0))
                ).Play();
        }
    }

    public void SelectItem(IconSelectItemController iconSelectItem)
    {
        // The previous cell is cleared only when a different cell is chosen, so choosing the same
        // cell again leaves it selected.
        if (selectItem_ != null && iconSelectItem != selectItem_)
        {
            selectItem_.SetSelect(false);
        }

        selectItem_ = iconSelectItem;
    }

    public override void PostStart()
    {
        ResetShineAnchor();
    }

    public override void NextSecFrame()
    {
        DetectDragPanelMove();
    }

    public override void OnResume()
    {
        base.OnResume();

        // Redraws every cell, so ownership, VIP or current-icon changes made while another panel
        // was on top are shown.
        foreach (IconSelectItemController item in items_)
        {
            item.RefreshItem();
        }
    }

    public void OnClose()
    {
        End();
    }
    
}
