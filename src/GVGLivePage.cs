/*
 * Queues page steps that create the GVG tab panel and, when a tab index above zero is given, later
 * select that tab; the steps run in queue order, so the panel exists before the tab is picked.
 */
using UnityEngine;

/// <summary>
/// gvg界面..
/// </summary>
public class GVGLivePage : StepsPage {
    public enum GVGLiveTabStatus { MySociety = 2 }
    private SocietyGVGTabController gvgTabPanel_;
    private int gvgTabIndex = 0;
	public GVGLivePage(int index = 0){
        gvgTabIndex = index;
        steps.Enqueue(OpenPanel);
        if (gvgTabIndex > 0) {
            // Step 1
            steps.Enqueue(DoNothing);
            // Step 2
            steps.Enqueue(DoNothing);
            // Step 3
            steps.Enqueue(OpenTab);
        }
	}

    /// <summary>
    /// Empty step used only as a spacer, so OpenTab runs two steps after OpenPanel.
    /// </summary>
    private void DoNothing() {
    }
    
	/// <summary>
	/// 此界面只是TabPanel的载体
	/// </summary>
	private void OpenPanel() {
		gvgTabPanel_ = SocietyGVGTabController.Create("Society/SocietyGVGTabPanel");
	}
	
	/// <summary>
	/// 开启选项卡..
	/// </summary>
	private void OpenTab(){
        gvgTabPanel_.SelectTabByIndex(gvgTabIndex);
	}
}
