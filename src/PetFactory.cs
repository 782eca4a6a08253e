using UnityEngine;

public class PetFactory
{
	private const string PET_MODEL_PATH = "Pet/Models/";

	private static PetFactory instance_;

	public static PetFactory GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new PetFactory();
		}
		return instance_;
	}

	// The pet model's prefab; the caller builds it.
	public GameObject CreatePetModel(int model)
	{
		return Resources.Load(PET_MODEL_PATH + model, typeof(GameObject)) as GameObject;
	}

	// A new pet object for a battle, by pet id; null for a pet without a config.
	public GameObject CreateBattlePet(int petId)
	{
		if (PetManager.Instance == null || !PetManager.Instance.PetConfigTable.ContainsKey(petId))
		{
			return null;
		}

		GameObject prefab = CreatePetModel(PetManager.Instance.PetConfigTable[petId].PetModelID);
		if (prefab == null)
		{
			return null;
		}

		return (GameObject)GameObject.Instantiate(prefab);
	}
}
