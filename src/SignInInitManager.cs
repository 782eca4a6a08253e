using System.Collections.Generic;
using MiniJson;

// Loads the player's data that the login (20004), the character creation (20005) and every
// later resync of 20004 return: {tc, openActivity, newActivity, discounts (the percent paid, by
// discount type), gameProfile: {...profile, knapsacks, armaments, suits, suit, cloths, sailLogos,
// pets, artifacts}, cabins, sailors}.
public class SignInInitManager
{
	private static SignInInitManager instance_;

	public static SignInInitManager GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new SignInInitManager();
		}
		return instance_;
	}

	public void LoadBasicData(JsonValue json)
	{
		if (!json.Get("tc").IsNull())
		{
			GameManager.GetInstance().SetCurrentTime(json.Get("tc").GetLong());
		}

		PlayerInfo playerInfo = PlayerInfo.GetInstance();
		playerInfo.LoadBasic(json);
		playerInfo.LoadedPostInit();

		SessionManager session = SessionManager.GetInstance();
		session.SetOpenActivity(json.Get("openActivity").GetBoolean());
		session.SetHasNewAcitvity(json.Get("newActivity").GetBoolean());
		List<int> discounts = new List<int>();
		GlobalConfigManager.GetListValues(json, discounts, "discounts");
		session.SetDiscounts(discounts.ToArray());

		JsonValue profile = json.Get("gameProfile");
		// The knapsack feeds the sailor tokens, which the ship's battle props below read.
		KnapsackManager.GetInstance().Load(profile.Get("knapsacks"));
		TranscriptManager.GetInstance().FetchTreasureCount(profile);
		ArmamentManager.GetInstance().Load(profile.Get("armaments"));
		WarShipManager.GetInstance().Load(profile);
		PetManager.Instance.Load(profile);
		ArtifactManager.GetInstance().Load(profile);

		// The ship is built once per login (the profile is cleared before each login): a resync
		// keeps the cabins and sailors the ship scene already shows.
		if (!json.Get("cabins").IsNull() && playerInfo.GetCurShip().GetCabinNumber() == 0)
		{
			playerInfo.LoadSailors(json.Get("sailors"));
			playerInfo.LoadCabins(json.Get("cabins"));
			playerInfo.PostLoad();
		}
	}
}
