/// <summary>
/// Told by GameBoard about power-ups and board multipliers, for the screen to show them.
/// </summary>
public interface IBoardEventListener
{
    void PowerUpUsed(Square square);

    void PowerUpAdded(Square square, PowerUpType type);

    void BoardMultiplierAdded();
}
