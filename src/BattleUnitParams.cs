/// <summary>
/// Payload of DeathEvent. Its side and column tell the controller which stack to pop.
/// </summary>
public class BattleUnitParams
{
    public int id = 0;
    public int hp = 0;
    public int type = 0;
    public int colum = 0;

    /// <summary>
    /// Initializes a new instance of the <see cref="BattleUnitParams"/> class.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="hp">Hp.</param>
    /// <param name="type">Type.</param>
    /// <param name="colum">Colum.</param>
    public BattleUnitParams(int id, int hp, int type, int colum)
    {
        this.id = id;
        this.hp = hp;
        this.type = type;
        this.colum = colum;
    }
}
