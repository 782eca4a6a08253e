/*
 * Queues two named steps in order: open the society controller, then the society info viewer.
 */
using UnityEngine;

public class SocietyViewerStepsPage : StepsPage {	
	
	public SocietyViewerStepsPage()
	{
		steps.Enqueue(new SystemDelegate.VoidDelegate(OpenSociety));
		steps.Enqueue(new SystemDelegate.VoidDelegate(OpenInfo));
	}
	
	public void OpenSociety() {
		SocietyController.Create();
	}
	
	public void OpenInfo() {
		SocietyInfoViewer.Create();
	}
}
