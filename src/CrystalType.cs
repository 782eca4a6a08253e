/// <summary>
/// Declares no named members; its values come only from the default zero or from casts.
/// </summary>
public enum CrystalType
{
}
