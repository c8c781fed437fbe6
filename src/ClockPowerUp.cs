/*
 * Adds ClockPupTime seconds to the board; the MaxTime cap in Score applies afterwards.
 */
using UnityEngine;

public class ClockPowerUp : PowerUp
{
    public ClockPowerUp()
    {
        type = PowerUpType.CLOCK;
    }

    public override void Process(GameBoard board, Square powerUpSquare)
    {
        board.AddTime(board.data.GetClockPupTime());
    }
}
