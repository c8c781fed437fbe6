/*
 * Pulls the 3 by 3 block around the bomb square into the current chain while the chain scores, so
 * those squares are scored and refreshed along with it. GetSurroundingSquares clips the block at
 * the grid edges. AddNewSquaresToChain then appends only the squares not already in the chain.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombPowerUp : PowerUp
{
    public BombPowerUp()
    {
        type = PowerUpType.BOMB;
    }

    public override void Process(GameBoard board, Square powerUpSquare)
    {
        List<Square> possibleNew = GetSurroundingSquares(board, powerUpSquare);
        AddNewSquaresToChain(board, possibleNew);
    }

    private void AddNewSquaresToChain(GameBoard board, List<Square> possibleNew)
    {
        for (int i = 0; i < possibleNew.Count; i++)
        {
            //check not in chain
            Square match = board.Chain.Find(x => x.Equals(possibleNew[i]));

            if (match == null)
            {
                //if not add at end
                board.Chain.Add(possibleNew[i]);
            }
        }
    }

    private List<Square> GetSurroundingSquares(GameBoard board, Square centerSquare)
    { 
        List<Square> retVal = new List<Square>();

        int gridXMin = 0;
        int gridXMax = board.GridSizeX;

        int gridYMin = 0;
        int gridYMax = board.GridSizeY;


        // vertPos is the column and horPos the row. With GridSizeX 5, position 12 is column 2, row
        // 2, so x and y both run 1..3 and nine squares are returned. Position 0 clamps to 0..1 on
        // both axes and yields only four squares.
        int vertPos = centerSquare.GridPosition % gridXMax;
        int horPos = centerSquare.GridPosition / gridXMax;

        int xMin = Mathf.Clamp((vertPos - 1), gridXMin, gridXMax);
        int xMax = Mathf.Clamp((vertPos + 1 + 1), gridXMin, gridXMax);

        int yMin = Mathf.Clamp((horPos - 1), gridYMin, gridYMax);
        int yMax = Mathf.Clamp((horPos + 1 + 1), gridYMin, gridYMax);

        for (int x = xMin; x < xMax; x++)
        {
            for (int y = yMin; y < yMax; y++)
            {
                int position = y * gridXMax + x;

                Square sq = board.squares[position];

                if (sq != null)
                    retVal.Add(sq);
            }
        }

        return retVal;
    }
}
