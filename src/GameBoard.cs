/*
 * Holds the play state for one numbered grid: its squares, the chain the player is building,
 * score, countdown time and board multiplier. Input calls SquareEntered and CheckRemoveLatest to
 * grow or backtrack the chain, then TryScore to finish it. Update must run every frame to drain
 * time and grow decay. A finished chain whose values sum to GoalNum fires its power-ups, is
 * scored, refilled with new random values and may spawn a new power-up. All tuning comes from the
 * IGameBoardData passed in, and listeners are told about power-up and board-multiplier events.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameBoard
{
    //global shizzle
    private List<IBoardEventListener> Listeners;
    /// <summary>
    /// Squares in the order they were entered; cleared after every TryScore.
    /// </summary>
    private List<Square> currentChain;
    /// <summary>
    /// Mirrors the chain's last item, or is null when the chain is empty; ValidSquare uses it to
    /// require adjacency.
    /// </summary>
    private Square lastSquareInChain;
    private Square lastSquareRemoved;
    public List<Square> squares { get; private set; }
    public List<Square> Chain { get { return currentChain; } }
    public Square LastSquareRemoved { get { return lastSquareRemoved; } }
    public ulong TotalScore { get; private set; }
    public float TimeRemaining { get; set; }
    public float TotalTime { get { return data.GetStartingTime(); } }

    public int GridSizeX { get; private set; }
    public int GridSizeY { get; private set; }
    public int GoalNum { get; private set; }
    public IGameBoardData data { get; private set; }

    public int lastScore { get; private set; }
    public float lastTimeAdded { get; private set; }

    public float decayValue { get; private set; }
    public float decayTimer { get; private set; }

    public int boardMultiplier { get; private set; }
    private ulong highestScore;
    /// <summary>
    /// Set the first time TotalScore passes the high score given at construction; SetStartingValues
    /// does not clear it, so the sound plays at most once per GameBoard.
    /// </summary>
    private bool playedHighScoreSound;

    public GameBoard(IGameBoardData dataP, ulong highestScoreP)
    {
        data = dataP;

        highestScore = highestScoreP;

        Listeners = new List<IBoardEventListener>();
        squares = new List<Square>();
        currentChain = new List<Square>();

        GridSizeX = data.GetGridSizeX();
        GridSizeY = data.GetGridSizeY();
        GoalNum = data.GetGoalNum();

        SetStartingValues();

        // Squares are numbered row by row, so position = row * GridSizeX + column; adjacency
        // checks and the bomb rely on this layout.
        for (int i = 0; i < GridSizeX * GridSizeY; i++)
        {
            Square sq = new Square(i);
            sq.ResetSquare(RandomNumberForGame());
            squares.Add(sq);
        }
    }

    private void SetStartingValues()
    {
        TimeRemaining = data.GetStartingTime();
        TotalScore = 0;

        boardMultiplier = 1;

        decayTimer = 0.0f;
        decayValue = 0.0f;
    }

    //time runs in here
    public void Update()
    {
        TimeRemaining -= Time.deltaTime;
        if (TimeRemaining <= 0)
        {
            TimeRemaining = 0;

        }

        // Each time the timer passes DecayTime, decay grows by DecayRate up to DecayMax; each step
        // cuts the seconds a square earns in Score.
        decayTimer += Time.deltaTime;
        if (decayTimer > data.GetDecayTime())
        {
            decayValue += data.GetDecayRate();

            decayValue = Mathf.Min(data.GetDecayMax(), decayValue);
            decayTimer = 0.0f;
        }
    }

    //End Chain in here
    public bool TryScore()
    {
        bool retVal = false;

        // The sum is taken before power-ups run, so squares a bomb adds do not count towards
        // matching GoalNum.
        int chainSum = GetSum();
        if (chainSum == GoalNum)
        {
            // Power-ups fire before scoring and resetting: a bomb appends squares that Score then
            // counts, and ResetSquare below clears the power-ups that Score multiplies by.
            ProcessPowerUps(currentChain);

            Score(currentChain);

            //set Square numbers
            for (int i = 0; i < currentChain.Count; i++)
            {
                currentChain[i].ResetSquare(RandomNumberForGame());
                currentChain[i].inUse = false;
                currentChain[i].hasBeenUsed = true;
                currentChain[i].shouldReset = true;
            }

            // When this finish used the last unused square, CheckBoardUsage plays its board-clear
            // sound in place of the normal one.
            if (!CheckBoardUsage())
            {
                AudioManager.Instance.Play2DAudioOnSourcePool("CHAIN_COMPLETED_CORRECT");
            }

            TrySpawnPowerUp(currentChain.Count);

            retVal = true;
        }
        else
        {
            AudioManager.Instance.Play2DAudioOnSourcePool("CHAIN_COMPLETED_INCORRECT");
        }

        // Runs on both outcomes; success decides whether squares get resetColor.
        ClearChain(retVal);

        return retVal;
    }

    private void ProcessPowerUps(List<Square> chain)
    {
        // Count is re-read on each pass, so squares a bomb appends are visited too and any
        // power-ups among them also fire.
        for (int i = 0; i < chain.Count; i++)
        {
            if (chain[i].powerUp != null)
            {
                chain[i].powerUp.Process(this, chain[i]);

                for (int j = 0; j < Listeners.Count; j++)
                {
                    Listeners[j].PowerUpUsed(chain[i]);
                }
            }
        }
    }

    private void TrySpawnPowerUp(int chainLength)
    {
        float pupChance = data.GetPupSpawnChance(chainLength);
        float rand = Random.Range(0f, 1f); //random float 0.0 - 1.0

        // With a spawn chance of 0.3, a draw of 0.25 spawns and 0.4 does not; a chance of 1 or
        // more always spawns.
        if (rand <= pupChance)
            SpawnPowerUp();
    }

    public void SpawnPowerUp()
    {
        // The integer Random.Range excludes its upper bound, so any index can come up. If that
        // square already holds a power-up, nothing spawns and no other square is tried.
        int rand = Random.Range(0, squares.Count);
        Square sq = squares[rand];

        if (sq.powerUp == null)
        {
            PowerUpType type = data.GetPowerUpType();
            sq.SetPowerUp(type);

            for (int i = 0; i < Listeners.Count; i++)
            {
                Listeners[i].PowerUpAdded(sq, type);
            }
        }
    }

    public void TryShuffle()
    {
        ResetWholeBoard();
    }

    public void RestartGame()
    {
        SetStartingValues();
        ResetWholeBoard();
    }

    //to start chain
    public bool SquareEntered(Square squareEntered)
    {
        if (ValidSquare(squareEntered))
        {
            currentChain.Add(squareEntered);
            squareEntered.inUse = true;
            lastSquareInChain = squareEntered;

            // Count already includes the new square, so with start 1 and increment 0.1 the third
            // square plays at pitch 1.2.
            float pitch = data.GetClickPitchStart() + ((currentChain.Count - 1) * data.GetClickPitchIncrement());

            AudioManager.Instance.Play2DAudioOnSourcePool("SQUARE_CLICK", pitch: pitch);

            return true;
        }

        return false;
    }


    public bool CheckRemoveLatest(Square squareEntered)
    {
        // Entering the second-to-last square undoes the last step; this needs at least two squares
        // in the chain.
        if (currentChain.Count > 1)
        {
            Square nextLatest = currentChain[currentChain.Count - 2];
            if (squareEntered.Equals(nextLatest))
            {
                RemoveLatest();
                return true;
            }
        }
        return false;
    }

    private bool ValidSquare(Square square)
    {
        if (square.inUse)
            return false;

        if (lastSquareInChain != null)
        {
            if (square.Equals(lastSquareInChain))
                return false;

            // hoz is the row and vert the column, and only orthogonal neighbours pass. With
            // GridSizeX 5 and last square 7 (row 1, column 2), square 12 is accepted and square
            // 13, a diagonal, is rejected.
            int hoz1 = square.GridPosition / GridSizeX;
            int vert1 = square.GridPosition % GridSizeX;
            int hoz2 = lastSquareInChain.GridPosition / GridSizeX;
            int vert2 = lastSquareInChain.GridPosition % GridSizeX;

            if (Mathf.Abs(hoz1 - hoz2) <= 1 && (Mathf.Abs(vert1 - vert2) == 0))
                return true;

            if (Mathf.Abs(vert1 - vert2) <= 1 && (Mathf.Abs(hoz1 - hoz2) == 0))
                return true;

            return false;
        }
        return true;
    }

    private void RemoveLatest()
    {
        Square latest = currentChain[currentChain.Count - 1];

        latest.inUse = false;
        lastSquareRemoved = latest;

        currentChain.RemoveAt(currentChain.Count - 1);

        if (currentChain.Count > 0)
        {
            lastSquareInChain = currentChain[currentChain.Count - 1];
        }
        else
        {
            lastSquareInChain = null;
        }
    }

    public int GetSum()
    {
        int sum = 0;
        for (int i = 0; i < currentChain.Count; i++)
        {
            sum += currentChain[i].Value;
        }

        return sum;
    }

    public void ClearChain(bool success)
    {
        for (int i = 0; i < currentChain.Count; i++)
        {
            currentChain[i].inUse = false;
            currentChain[i].resetColor = !success;
        }

        currentChain.Clear();

        lastSquareInChain = null;
    }

    private void Score(List<Square> squaresToScore)
    {
        // The base score is the chain length squared, then multiplied. For example, 4 squares with
        // one negative, negative multiplier 1.5, no power-ups and board multiplier 2 give 16 * 1.5
        // * 2 = 48.
        float score = squaresToScore.Count * squaresToScore.Count;

        int numOfNeg = 0;
        int numOfPup = 0;

        //Check for powerups or negative numbers and Set used
        for (int i = 0; i < squaresToScore.Count; i++)
        {
            squaresToScore[i].hasBeenUsed = true;
            bool negative = squaresToScore[i].Value < 0;

            if (negative)
                numOfNeg++;

            if (squaresToScore[i].powerUp != null)
                numOfPup++;
        }

        if (numOfNeg > 0)
        {
            score *= numOfNeg * data.GetNegativeScoreMultiplier();
        }

        if (numOfPup > 0)
        {
            score *= numOfPup * data.GetPupScoreMultiplier();
        }

        score *= boardMultiplier;

        int finalScore = Mathf.CeilToInt(score);

        // Adds only when headroom remains; otherwise the total is pinned at ulong.MaxValue.
        if (ulong.MaxValue - TotalScore > System.Convert.ToUInt64(finalScore))
        {
            TotalScore += System.Convert.ToUInt64(finalScore);

            if (!playedHighScoreSound && TotalScore > highestScore)
            {
                AudioManager.Instance.Play2DAudioOnSourcePool("NEW_HIGH_SCORE");
                playedHighScoreSound = true;
            }
        }
        else
        { TotalScore = ulong.MaxValue; }
        lastScore = finalScore;

        // The emergency rule applies when time is low and the chain is long enough: 6 squares with
        // deduction 3 and multiplier 2 add 6 + 3 * 2 = 12 seconds.
        if (TimeRemaining <= data.GetEmergencyTimeRemaining() && squaresToScore.Count >= data.GetEmergencySquareNumber())
        {
            float actualTime = squaresToScore.Count + (squaresToScore.Count - data.GetEmergencyTimeDeduction()) * data.GetEmergencyTimeMultiplier();

            lastTimeAdded = actualTime;
            TimeRemaining += actualTime;
        }
        else
        {
            // Under the normal rule, 4 squares at 1 second each with decay 0.25 add 4 * 0.75 = 3
            // seconds.
            float actualTime = squaresToScore.Count * (data.GetSecondsPerSquare() - decayValue);

            lastTimeAdded = actualTime;
            TimeRemaining += actualTime;
        }
        // This also caps any time a clock power-up added earlier in the same TryScore.
        TimeRemaining = Mathf.Min(TimeRemaining, data.GetMaxTime()); //cap at max time

    }

    private bool CheckBoardUsage()
    {
        // Returns false at the first square not used since the last clear. Only when every square
        // has been used does the multiplier rise, capped at the maximum, and the used flags reset.
        for (int i = 0; i < squares.Count; i++)
        {
            if (!squares[i].hasBeenUsed)
                return false;
        }

        AudioManager.Instance.Play2DAudioOnSourcePool("BOARD_CLEAR");

        boardMultiplier += data.GetBoardMultiplierIncrement();
        boardMultiplier = Mathf.Min(boardMultiplier, data.GetMaxBoardMultiplier());

        for (int j = 0; j < Listeners.Count; j++)
        {
            Listeners[j].BoardMultiplierAdded();
        }

        //reset used squares
        for (int i = 0; i < squares.Count; i++)
        {
            squares[i].hasBeenUsed = false;
            squares[i].shouldReset = true;
        }

        return true;
    }

    public int CurrentChainLength()
    {
        return currentChain.Count;
    }

    private int RandomNumberForGame()
    {
        return data.GetRandomNumberForGame();
    }

    /// <summary>
    /// Gives every square a new value and drops its power-up, but leaves score, time and multiplier
    /// alone; RestartGame resets those first.
    /// </summary>
    private void ResetWholeBoard()
    {
        for (int i = 0; i < squares.Count; i++)
        {
            squares[i].ResetSquare(RandomNumberForGame());
            squares[i].hasBeenUsed = false;
            squares[i].shouldReset = true;
        }
    }

    //power ups and listeners

    public void AddTime(float time)
    {
        // No cap here; within TryScore, the cap in Score applies afterwards.
        TimeRemaining += time;
    }

    public void AddListener(IBoardEventListener listener)
    {
        Listeners.Add(listener);
    }

    public void RemoveListener(IBoardEventListener listener)
    {
        Listeners.Remove(listener);
    }
}
