// Pet requests. PetManager also broadcasts each code's number as the event key of its reply.
public class CommandNumber
{
	public const short pet_hatch = 23400;
	public const short pet_feed = 23401;
	public const short pet_upgrade = 23402;
	public const short pet_free = 23403;
	public const short pet_refresh_skill = 23404;
	public const short pet_learn_skill = 23405;
	public const short pet_add_skill_slot = 23406;
	public const short pet_fight = 23407;
}
