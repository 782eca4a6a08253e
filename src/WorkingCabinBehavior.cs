/*
 * Cabin behavior that sends a reset request carrying the cabin index and, on reply, fires the
 * cabin's sailors, clears and refreshes its info and applies currency; it also applies upgrade
 * replies.
 */
using UnityEngine;

public class WorkingCabinBehavior : CabinBehavior
{
	protected static string LV_PREFIX = "  LV.";

	public override void Init(CabinInfo info)
	{
		base.Init(info);
	}

	public  void Select()
	{
		// SelectImpl is an empty hook for subclasses.
		SelectImpl();
	}

	protected virtual void SelectImpl()
	{
	}

	public override void SetInformationSource(CabinInfo info)
	{
		base.SetInformationSource(info);
	}
	
	public override void ResetCabin()
	{
		SocketNetCommand cmd = new SocketNetCommand(2304,OnResetCabin);
		cmd.AddField("index", GetInformationSource().GetIndex());
		SocketManager.GetInstance().Send(cmd);
	}
	
	private void OnResetCabin(MiniJson.JsonValue json)
	{
		// Sailors are fired before Clean, while the info still lists them.
		SailorManager.GetInstance().FireAllSailors(GetInformationSource());
		
		GetInformationSource().Clean();
		CabinManager.GetInstance().RefreshCabin(GetInformationSource());
		NetUtility.ProcessCurrency(json,true);	
		AudioManager.GetInstance().PlaySound(AudioManager.SoundType.BuildRemove);
	}

	public void AddSailor(SailorInfo sailor)
	{
	}

	public void RemoveSailor(SailorInfo sailor)
	{
	}

	public void OnUpgrade(MiniJson.JsonValue json)
	{
		// Currency is applied before the new build end time goes to CabinManager.
		NetUtility.ProcessCurrency(json,false);	
		int buildEndTime = json.Get("buildEndTime").GetInt();
		CabinManager.GetInstance().UpgradeCabin(GetInformationSource(),buildEndTime);
	}	


}
