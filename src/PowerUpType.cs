/// <summary>
/// Stored as int in the board data, so the order must not change.
/// </summary>
public enum PowerUpType
{
    BOMB,
    STAR,
    CLOCK
}
