// Event keys heard as X.ToString(), so they are numbers: the pet codes PetManager broadcasts.
public class NotificationType
{
	public const short PetSwitch = CommandNumber.pet_fight;
	// The only pet event broadcast with one string (the pet's id) is the free.
	public const short FormationChange = CommandNumber.pet_free;
}
