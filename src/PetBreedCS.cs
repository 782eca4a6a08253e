/// <summary>
/// Pet breeding replies, each valued as its CommandNumber pet code.
/// </summary>
public enum PetBreedCS
{
	PetBreedHatchRS = CommandNumber.pet_hatch,
	PetBreedFeedRS = CommandNumber.pet_feed,
	PetBreedFreeRS = CommandNumber.pet_free,
}
