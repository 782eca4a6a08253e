/// <summary>
/// Kind ids of the three pet foods, kept as compile-time constants.
/// </summary>
public class HTBaseConstant
{
	public const int Kind_PetFood1 = 2101;
	public const int Kind_PetFood2 = 2102;
	public const int Kind_PetFood3 = 2103;
}
