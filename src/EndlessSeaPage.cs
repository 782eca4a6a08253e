/*
 * Queues two page steps: open the endless sea view, then its rank list with HideMaskLayer as the
 * callback.
 */
using UnityEngine;

public class EndlessSeaPage : StepsPage {				
	
	public EndlessSeaPage () {				
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			EndlessSeaController.Create();
		}));
				
		steps.Enqueue(new SystemDelegate.VoidDelegate( delegate() {
			EndlessSeaRankController endlessSeaRank = EndlessSeaRankController.CreateRank(HideMaskLayer);
		}));
	}
	
	/// <summary>
	/// The GameObject argument is ignored.
	/// </summary>
	public void HideMaskLayer(GameObject go) {
		UIManager.GetInstance().HideMaskLayer();
	}
}
