/*
 * Base for board power-ups: each sets its type and implements Process, which GameBoard runs when a
 * chain scores.
 */
using UnityEngine;

public abstract class PowerUp
{
    public PowerUpType type;

    public abstract void Process(GameBoard board, Square powerUpSquare);
}
