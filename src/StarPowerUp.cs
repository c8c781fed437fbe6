/*
 * Lowers every square whose value is above StarPupMin by StarPupReduce and flags it for reset.
 * With min 2 and reduce 1, a 5 becomes 4 and a 2 stays at 2.
 */
using UnityEngine;

public class StarPowerUp : PowerUp
{
    public StarPowerUp()
    {
        type = PowerUpType.STAR;
    }

    public override void Process(GameBoard board, Square powerUpSquare)
    {
        for (int i = 0; i < board.squares.Count; i++)
        {
            if (board.squares[i].Value > board.data.GetStarPupMin())
            {
                board.squares[i].Value -= board.data.GetStarPupReduce();
                board.squares[i].shouldReset = true;
            }
        }
    }
}
