/*
 * Tracks the chain of squares a player builds by clicking or dragging across the grid, and scores
 * the chain when the press ends. Mouse events on SquareProto feed AddSquare and AddSquareDrag,
 * which keep squaresInChain, latestSquare and each square's inUse flag in step. On InputFriend's
 * lift event, TryScore runs before ClearChain. A chain summing to 11 is widened by bombs, scored,
 * refilled through PlayingSpace, and may spawn a power-up. Update runs the countdown, the time
 * decay and the double-score timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


public class ComboTrackerProto : SingletonBehaviour<ComboTrackerProto>, ITouchUpdateListener
{
    /// <summary>
    /// Squares in the order they were picked; AddSquare and ClearChain keep latestSquare set to the
    /// last entry, or null when the list is empty.
    /// </summary>
    List<SquareProto> squaresInChain;
    SquareProto latestSquare;

    PlayingSpace playingSpace;

    /// <summary>
    /// Maps the number of scored squares to a spawn probability, which TrySpawnPowerUp compares
    /// against a uniform roll from 0 to 1.
    /// </summary>
    public AnimationCurve powerUpSpawnChances;

    /// <summary>
    /// timeRemaining is the game countdown, decayValue is subtracted from the time earned per
    /// block, and doubleTimer is the seconds of double scoring left.
    /// </summary>
    float timeRemaining, timePassedForDecay, decayValue, doubleTimer;
    bool doubleScore;
    public bool pauseTimer;
    public float startingTimeSeconds = 60;
    public float secondsPerBlock = 1.0f;
    public float decayBuild = 0.05f;
    public float decayAfterSeconds = 60;
    public float decayMax = 0.5f;
    public float doubleTimerAdd = 5;
    public float timeFromBoardClear = 5;

	/// <summary>
	/// Thresholds on a 0–100 roll: at or below bombChance gives a bomb, at or below starChance a
	/// star, anything higher a double; with the defaults each is about a third.
	/// </summary>
	public float bombChance = 33.33f;
	public float starChance = 66.66f;
	public float doubleChance = 1.0f;
	public float negativeMultiplier = 1.5f;
	public float pupMultiplier = 2.0f;

	/// <summary>
	/// Field initialisers run before this body, so this sets the timer from the default value; Start
	/// sets it again once Inspector values are in.
	/// </summary>
	public ComboTrackerProto()
	{
        timeRemaining = startingTimeSeconds;
        squaresInChain = new List<SquareProto>();
	}

	/// <summary>
	/// The game countdown and decay stop while pauseTimer is set, but the double-score timer keeps
	/// running.
	/// </summary>
	void Update()
	{
        if (!pauseTimer)
        {
            timeRemaining -= Time.deltaTime;
            // Running out of time restarts the countdown from startingTimeSeconds and resets the
            // board and score.
            if (timeRemaining <= 0)
            {
                timeRemaining = startingTimeSeconds;
                playingSpace.ResetWholeGame();
            }
            playingSpace.SetTimer(timeRemaining);
            timePassedForDecay += Time.deltaTime;
            // With the defaults, decay grows by 0.05 every 60 seconds and stops at 0.5 after ten
            // steps, so each block then earns 0.5 seconds instead of 1.
            if (timePassedForDecay > decayAfterSeconds)
            {
                decayValue += decayBuild;
                decayValue = Mathf.Min(decayMax, decayValue);
                timePassedForDecay = 0;
            }
        }
        doubleTimer -= Time.deltaTime;
        playingSpace.SetStarTimer(doubleTimer);
        // Clamping at zero keeps the displayed star timer from going negative and ends double
        // scoring.
        if (doubleTimer <= 0)
        {
            doubleTimer = 0;
            doubleScore = false;
        }
	}

	void Start()
	{
        // Every chain and timer method dereferences playingSpace, so a GameObject named
        // PlayingField with a PlayingSpace component must exist.
        playingSpace = GameObject.Find("PlayingField").GetComponent<PlayingSpace>();
        InputFriend.Instance.AddListener(this);
        timeRemaining = startingTimeSeconds;
	}

	/// <summary>
	/// A drag only extends a chain that a click has already started, so entering squares with no
	/// chain does nothing.
	/// </summary>
	public void AddSquareDrag(SquareProto square)
	{
        if(squaresInChain.Count == 0)
        {
            return;
        }
        AddSquare(square);
	}

	public void AddSquare(SquareProto square)
	{	
		// Moving back onto the second-to-last square undoes the last step: that square is
		// unhighlighted, freed and dropped, and the total is redrawn.
		if(squaresInChain.Count > 1)
		{
			SquareProto previousSquare = squaresInChain[squaresInChain.Count - 2];
			if(square.Equals(previousSquare))
			{
				SquareProto squareToReset = squaresInChain[squaresInChain.Count - 1];
				squaresInChain.RemoveAt(squaresInChain.Count - 1);
				squareToReset.ResetHighlight();
                squareToReset.inUse = false;
				int currentSum = GetSum();
				if(squaresInChain.Count > 0)
				{
					latestSquare = squaresInChain[squaresInChain.Count - 1];
				}
				else
				{
					latestSquare = null;
				}
                playingSpace.currentTotal.GetComponent<TextMesh>().text = currentSum.ToString();
				return;
			}
		}

		// The square is appended only when it is free and orthogonally next to latestSquare;
		// otherwise the call is ignored.
		if(CheckValidSquare(square))
		{
			squaresInChain.Add(square);
			latestSquare = square;

			square.HighlightSquare(Color.cyan);
            square.inUse = true;
			int newSum = GetSum();
            playingSpace.currentTotal.GetComponent<TextMesh>().text = newSum.ToString();
		}
	}

	/// <summary>
	/// Widens the chain by bombs: each bomb adds its 3x3 neighbourhood, and newly added bombs are
	/// queued too, so bombs set each other off.
	/// </summary>
	public List<SquareProto> BombAffected(List<SquareProto> currentChain)
	{
		List<SquareProto> squaresToCheck = currentChain;
		List<SquareProto> updatedSquares = new List<SquareProto>(currentChain);

		while(squaresToCheck.Count > 0)
		{
			SquareProto square = squaresToCheck[0];
			squaresToCheck.RemoveAt(0);
			if(square.powerUp == "bomb")
			{
				List<SquareProto> squares = GetSurroundingSquares(square);
				List<SquareProto> newSquares = FilterNewSquares(updatedSquares, squares);
				for(int i =0; i < newSquares.Count; i++)
				{
					updatedSquares.Add(newSquares[i]);
					squaresToCheck.Add(newSquares[i]);
				}
                
			}
		}

		return updatedSquares;
	}
    
	/// <summary>
	/// The ends are exclusive after clamping; with gridSize 4 and a bomb at (0,3), x runs 0..1 and
	/// y runs 2..3, giving four squares including the bomb itself.
	/// </summary>
	List<SquareProto> GetSurroundingSquares(SquareProto bombSquare)
	{
		List<SquareProto> squares = new List<SquareProto>();
        int min = 0;
        int max = playingSpace.gridSize;
        int xStart = Mathf.Clamp(bombSquare.gridPos.x - 1, min, max);
        int xEnd = Mathf.Clamp(bombSquare.gridPos.x + 2, min, max);
        int yStart = Mathf.Clamp(bombSquare.gridPos.y - 1, min, max);
        int yEnd = Mathf.Clamp(bombSquare.gridPos.y + 2, min, max);
        for (int x = xStart; x < xEnd; x++)
        {
            for (int y = yStart; y < yEnd; y++)
            {
                SquareProto square = playingSpace.GetSquareAtPos(x, y);
                if(square != null)
                {
                    squares.Add(square);
                }
            }
        }
		return squares;
	}

	/// <summary>
	/// Returns the candidates not already in oldChain, comparing by grid position through
	/// SquareProto.Equals.
	/// </summary>
	List<SquareProto> FilterNewSquares(List<SquareProto> oldChain, List<SquareProto> possibleNew)
	{
		List<SquareProto> squaresToAdd = new List<SquareProto>();
		for(int i =0; i < possibleNew.Count; i++)
		{
			if(oldChain.Find(x => x.Equals(possibleNew[i])) == null)//Make sure square not already existing
			{
				squaresToAdd.Add(possibleNew[i]);
			}
		}
		return squaresToAdd;
	}

	/// <summary>
	/// Appends the candidates that are not already in the list, using the same grid-position match.
	/// </summary>
	void AddNewSquaresToList(ref List<SquareProto> squaresToAddTo, List<SquareProto> possibleNew)
	{
		for(int i =0; i < possibleNew.Count; i++)
		{
			if(squaresToAddTo.Find(x => x.Equals(possibleNew[i])) == null)//Make sure square not already existing
			{
				squaresToAddTo.Add(possibleNew[i]);
			}
		}
	}

	/// <summary>
	/// Score is the count squared, times negatives×1.5 and power-ups×2 when present, then ×2 if
	/// double scoring is active and ×2 per double; for example, 3 squares with one negative give
	/// 9×1×1.5 = 13.5, rounded up to 14.
	/// </summary>
	void Score(List<SquareProto> squaresToScore)
	{
        int baseScore = squaresToScore.Count * squaresToScore.Count;
        int negatives = 0;
        int powerUps = 0;
        int doubles = 1;
        for(int i =0; i < squaresToScore.Count; i++)
        {
            squaresToScore[i].hasBeenUsed = true;
            // ResetSquare clears powerUp to null, so any non-null value counts as a power-up; each
            // star square shrinks the board once.
            if (squaresToScore[i].powerUp != null)
            {
                powerUps++;
                if (squaresToScore[i].powerUp == "double")
                {
                    doubles *= 2;
                }
				if (squaresToScore[i].powerUp == "star")
                {
                    playingSpace.ReduceBoard();
                }
            }
            if (squaresToScore[i].numValue < 0)
            {
                negatives++;
            }
        }

        float finalScore = baseScore;

        if(negatives > 0)
        {
			finalScore = finalScore * negatives * negativeMultiplier;
        }
        if(powerUps > 0)
        {
			finalScore = finalScore * powerUps * pupMultiplier;
        }
        // doubleScore is read before it is set below, so a chain that contains a double does not
        // get the extra ×2 from its own activation.
        if(doubleScore)
        {
            finalScore *= 2;
        }
        finalScore *= doubles;
        
        //Internal bookkeeping
        if(doubles > 1)
        {
            doubleScore = true;
            doubleTimer += doubleTimerAdd;
        }
        playingSpace.AddScore(Mathf.CeilToInt(finalScore));
        playingSpace.CheckBoardUsage();
        // Each scored block buys time; for 4 blocks with a decay of 0.05, this adds 4×0.95 = 3.8
        // seconds.
        timeRemaining += squaresToScore.Count * (secondsPerBlock - decayValue);
    }

	int GetSum()
	{
		int sum = 0;
		for(int i =0; i < squaresInChain.Count; i++)
		{
			sum += squaresInChain[i].numValue;
            playingSpace.currentTotal.GetComponent<TextMesh>().text = sum.ToString();
		}
		return sum;
	}

	/// <summary>
	/// Accepts any free square when no chain exists; otherwise the square must differ from
	/// latestSquare by at most one step along exactly one axis, so diagonals are rejected.
	/// </summary>
	bool CheckValidSquare(SquareProto square)
	{
        if(square.inUse)
        {
            return false;
        }
		if(latestSquare != null)
		{
			int latestSquareX = latestSquare.gridPos.x;
			int latestSquareY = latestSquare.gridPos.y;
			if(Mathf.Abs(latestSquareX - square.gridPos.x) <= 1 && Mathf.Abs(latestSquareY - square.gridPos.y) == 0)
			{
				return true;
			}
			else if(Mathf.Abs(latestSquareY - square.gridPos.y) <= 1 && Mathf.Abs(latestSquareX - square.gridPos.x) == 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Frees and unhighlights every chained square, then empties the chain and shows a total of 0.
	/// </summary>
	public void ClearChain()
	{
		for(int i =0; i < squaresInChain.Count; i++)
		{
			squaresInChain[i].ResetHighlight();
            squaresInChain[i].inUse = false;
		}
		squaresInChain.Clear();
		latestSquare = null;
        playingSpace.currentTotal.GetComponent<TextMesh>().text = 0.ToString();

	}

	public void ClearDecay()
	{
		decayValue = 0;
		timePassedForDecay = 0;
	}

    #region ITouchUpdateListener

    /// <summary>
    /// TryScore must run first, because ClearChain empties the chain it reads.
    /// </summary>
    void ITouchUpdateListener.FingerLifted()
    {
        TryScore();
        ClearChain();
    }

    void TryScore()
    {
        int currentSum = GetSum();
        // Only chains whose values sum to exactly 11 score; any other chain is just cleared.
        if(currentSum == 11)
        {
            List<SquareProto> squaresToScore = BombAffected(squaresInChain);
            Score(squaresToScore);

            for(int i =0; i < squaresToScore.Count; i++)
            {
                playingSpace.ResetSquare(squaresToScore[i]);
            }
            // The spawn chance is based on the number of squares scored, bomb victims included.
            TrySpawnPowerUp(squaresToScore.Count);
        }
    }

	void TrySpawnPowerUp(int count)
	{
        float chance = powerUpSpawnChances.Evaluate(count);
        float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
        if (randomValue < chance)
        {
            float puChance = UnityEngine.Random.Range(0.0f, 100.0f);
            string puToSpawn = string.Empty;
            if (puChance <= bombChance)
            {
                puToSpawn = "bomb";
            }
            else if (puChance <= starChance)
            {
                puToSpawn = "star";
            }
            else
            {
                puToSpawn = "double";
            }
            if (!string.IsNullOrEmpty(puToSpawn))
            {
                playingSpace.AddPowerUp(puToSpawn);
            }
        }
    }

    /// <summary>
    /// Called by PlayingSpace.CheckBoardUsage when every square has been used.
    /// </summary>
    public void GiveBonusTime(float bonusTime)
    {
        timeRemaining += bonusTime;
    }

    #endregion
}
