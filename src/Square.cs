/*
 * One grid cell: a numeric value, a fixed position, an optional power-up, and flags that GameBoard
 * and power-ups set while chaining, scoring and clearing.
 */
using UnityEngine;

public class Square
{
    public int Value { get; set; }

    public int GridPosition { get; private set; }

    public bool inUse;

    public bool hasBeenUsed;
    public bool shouldReset;
    public bool resetColor;

    public PowerUp powerUp { get; private set; }

    public Square(int gridPosition)
    {
        GridPosition = gridPosition;
    }

    public void ResetSquare(int newValue)
    {
        Value = newValue;
        powerUp = null;
    }

    /// <summary>
    /// Identity is position only, so two squares at the same position match whatever their values;
    /// chain lookups rely on this.
    /// </summary>
    public bool Equals(Square otherSquare)
    {
        if (this.GridPosition == otherSquare.GridPosition)
            return true;
        else
            return false;
    }

    public string GetStringRepresentation()
    {
        if (powerUp != null)
            return string.Empty;
        else
            return Value.ToString();
    }

    public void SetPowerUp(PowerUpType type)
    {
        switch (type)
        {
            case PowerUpType.BOMB:
                powerUp = new BombPowerUp();
                // A power-up square is worth 0, so it adds nothing to the chain sum; unknown types
                // leave the square unchanged.
                Value = 0;
                break;
            case PowerUpType.STAR:
                powerUp = new StarPowerUp();
                Value = 0;
                break;
            case PowerUpType.CLOCK:
                powerUp = new ClockPowerUp();
                Value = 0;
                break;
            default:
                break;
        }
    }
}
