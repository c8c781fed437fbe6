/*
 * Holds one grid cell's value, position, power-up and usage flags, and passes its mouse events to
 * ComboTrackerProto. A click starts or extends a chain; hovering while the mouse or a finger is
 * down extends it only. Highlighting shows chain membership in cyan and past use in gray.
 */
using UnityEngine;

public class SquareProto : MonoBehaviour
{
    public int numValue;
    public Vector2Int gridPos;
    public bool inUse, hasBeenUsed;
    public string powerUp = string.Empty;

    public void SetSquarePos(int gridPosX, int gridPosY)
    {
        gridPos = new Vector2Int(gridPosX, gridPosY);
        
    }

    void OnMouseDown()
    {
        ComboTrackerProto.Instance.AddSquare(this);
    }

    void OnMouseEnter()
    {
        if(InputFriend.Instance.FingerOnScreen || InputFriend.Instance.IsMouseDown)
        {
            ComboTrackerProto.Instance.AddSquareDrag(this);
        }
    }

    public void HighlightSquare(Color color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }

    /// <summary>
    /// Two squares are equal when their grid positions match; the chain lookups in
    /// ComboTrackerProto depend on this.
    /// </summary>
    public bool Equals(SquareProto otherSquare)
    {
        if(otherSquare.gridPos.x == this.gridPos.x)
        {
            if(otherSquare.gridPos.y == this.gridPos.y)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Used squares show gray and others white, so the colour survives the end of a chain.
    /// </summary>
    public void ResetHighlight()
    {
        if(hasBeenUsed)
        {
            HighlightSquare(Color.gray);
        }
        else
        {
            HighlightSquare(Color.white);
        }
    }
}
