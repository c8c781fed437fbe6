/*
 * Owns the square grid and its on-screen texts, and serves as the board that ComboTrackerProto
 * scores against. Start builds gridSize×gridSize squares from the "Number" prefab, indexed [x,y]
 * to match each square's gridPos. Squares are refilled with numbers drawn from numberCurvez, can
 * be turned into power-ups, and are marked used until a full-board bonus clears them.
 * ResetWholeGame restores the board and score, then clears ComboTrackerProto's chain and decay.
 */
using UnityEngine;

public class PlayingSpace : MonoBehaviour
{

    SquareProto[,] numbers;
    public NumTable numTable;
	public PowerupTable powerupTable;
    public int gridSize = 4;
    public GameObject currentTotal, score, timer, starTimer;
    public int totalScore, minNum, maxNum;
    public AnimationCurve numberCurvez;

	public PlayingSpace()
	{

	}
	// Use this for initialization
	void Start()
	{
        FillGrid();
	}


    /// <summary>
    /// A throwaway prefab instance is measured for half its sprite size to set the cell spacing;
    /// the grid is then centred on this transform, with x going right and y going down.
    /// </summary>
    void FillGrid()
    {
        numbers = new SquareProto[gridSize, gridSize];
        float scalingFactor = 0.5f;
        GameObject spaceToTest = (GameObject)Instantiate(Resources.Load("Number"));
        float spaceX;
		spaceX = spaceToTest.GetComponentInChildren<SpriteRenderer>().bounds.size.x * scalingFactor;
        float spaceY;
		spaceY = spaceToTest.GetComponentInChildren<SpriteRenderer>().bounds.size.y * scalingFactor;

        Destroy(spaceToTest);

        Vector2 startPos = new Vector2(transform.position.x - gridSize * spaceX / 2f, transform.position.y + gridSize * spaceY / 2f);

		for (int i = 0; i < numbers.GetLength(0); i++)
		{

            for(int j = 0; j < numbers.GetLength(1); j++)
            {
                int randomNumber = GetRandomNumberForGame();
                GameObject gObj = (GameObject)Instantiate(Resources.Load("Number"));
				// Subtracts 0.5 from each scale axis, so a prefab at scale 1 ends at 0.5, matching
				// the spacing factor.
				gObj.transform.localScale -= new Vector3(scalingFactor, scalingFactor, scalingFactor);
                SquareProto sp = gObj.GetComponent<SquareProto>();
                ResetSquare(sp);
                sp.SetSquarePos(i, j);
                gObj.transform.parent = this.gameObject.transform;
                gObj.transform.position = new Vector3(startPos.x + i * spaceX, startPos.y + j * -spaceY);
                numbers[i, j] = gObj.GetComponent<SquareProto>();
            }
			
		}
    }

    /// <summary>
    /// Samples numberCurvez at a uniform point in 0–1; the cast truncates toward zero, so 4.9 gives
    /// 4 and -1.7 gives -1.
    /// </summary>
    public int GetRandomNumberForGame()
    {
        float randomValue = Random.Range(0.0f, 1.0f);
        float number = numberCurvez.Evaluate(randomValue);
        return (int)number;
    }

    /// <summary>
    /// Gives the square a fresh number, frees it, removes any power-up, and updates its sprite and
    /// highlight.
    /// </summary>
    public void ResetSquare(SquareProto square)
    {
        square.numValue = GetRandomNumberForGame();
        square.inUse = false;
        square.powerUp = null;
        SetSquareSprite(square, square.numValue);
        square.ResetHighlight();
    }


    public void SetSquareSprite(SquareProto square, int number)
    {
        Sprite spriteForSquare = numTable.GetSpriteFromNum(square.numValue);
        square.GetComponent<SpriteRenderer>().sprite = spriteForSquare;
    }

	public void AddPowerUp(string powerUpName)
	{
        // The integer Random.Range excludes its upper bound, so any cell can be chosen, including
        // one already holding a power-up.
        int randomX = Random.Range(0, gridSize), randomY = Random.Range(0, gridSize);
        SquareProto squareToChange = numbers[randomX, randomY];
        // A value of 0 means a power-up square adds nothing to a chain's sum.
        squareToChange.numValue = 0;
        squareToChange.inUse = false;
		Sprite spriteForPowerUp = powerupTable.GetSpriteFromName(powerUpName);
        if (spriteForPowerUp)
        {
			squareToChange.GetComponent<SpriteRenderer>().sprite = spriteForPowerUp;
        }
        // Names other than bomb, star and double leave the square's powerUp unchanged.
        switch (powerUpName)
        {
            case "bomb":
                squareToChange.powerUp = "bomb";
                break;
            case "star":
				squareToChange.powerUp = "star";
				break;
			case "double":
				squareToChange.powerUp = "double";
				break;
        }
        

	}

	public void ResetWholeGame()
	{
        for(int i =0; i < numbers.GetLength(0); i++)
        {
            for(int j = 0; j < numbers.GetLength(1); j++)
            {
                // hasBeenUsed is cleared before ResetSquare so that ResetHighlight paints the
                // square white rather than gray.
                numbers[i,j].hasBeenUsed = false;
                ResetSquare(numbers[i, j]);
            }
        }
        totalScore = 0;
        score.GetComponent<TextMesh>().text = 0.ToString();
        ComboTrackerProto.Instance.ClearChain();
        ComboTrackerProto.Instance.ClearDecay();
	}

    public void AddScore(int scoreToAdd)
    {
        totalScore += scoreToAdd;
        score.GetComponent<TextMesh>().text = totalScore.ToString();
    }

    public void SetTimer(float timeRemaining)
    {
        // Rounds up, so 0.2 seconds left still shows 1.
        int seconds = Mathf.CeilToInt(timeRemaining);
        timer.GetComponent<TextMesh>().text = seconds.ToString();
    }

    public void SetStarTimer(float timeRemaining)
    {
        int seconds = Mathf.CeilToInt(timeRemaining);
        starTimer.GetComponent<TextMesh>().text = seconds.ToString();
    }

    /// <summary>
    /// Returns null outside 0..gridSize-1 on either axis; GetSurroundingSquares relies on this.
    /// </summary>
    public SquareProto GetSquareAtPos(int x, int y)
    {
        if(x >= 0 && x < gridSize)
        {
            if (y >= 0 && y < gridSize)
            {
                return numbers[x, y];
            }
        }
        return null;
    }

	// Update is called once per frame
	void Update()
	{
	}

    public void ReduceBoard()
    {
        for(int x = 0; x < gridSize; x++)
        {
            for(int y = 0; y < gridSize; y++)
            {
                SquareProto square = numbers[x, y];
                // Only values of 5 or more shrink, by 3; for example, 7 becomes 4 and 4 is left as
                // is.
                if(square.numValue >= 5)
                {
                    square.numValue -=3;
                    SetSquareSprite(square, square.numValue);
                }
            }
        }
    }

    /// <summary>
    /// Stops at the first unused square; once every square has been used, it grants
    /// timeFromBoardClear seconds and clears all marks back to white.
    /// </summary>
    public void CheckBoardUsage()
    {
        for (int x = 0; x < gridSize; x++)
        {
            for (int y = 0; y < gridSize; y++)
            {
                if (!numbers[x, y].hasBeenUsed)
                {
                    return;
                }
            }
        }
        ComboTrackerProto.Instance.GiveBonusTime(ComboTrackerProto.Instance.timeFromBoardClear);
        for (int x = 0; x < gridSize; x++)
        {
            for (int y = 0; y < gridSize; y++)
            {
                numbers[x, y].hasBeenUsed = false;
                numbers[x, y].ResetHighlight();
            }
        }
    }
}
