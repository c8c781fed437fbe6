/*
 * Defines the tuning source GameBoard reads from and implements it as a ScriptableObject asset
 * whose public fields hold the values. Most getters return a field unchanged. The random ones take
 * a uniform draw in [0, 1] and map it through an AnimationCurve, so the curve's shape sets the
 * odds. Small serializable pairs link power-up types to audio names and time marks to coin
 * rewards.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IGameBoardData
{
    int GetGridSizeX();

    int GetGridSizeY();

    int GetGoalNum();

    float GetStartingTime();

    float GetSecondsPerSquare();

    float GetTimeFromBoardClear();

    float GetDecayMax();

    float GetDecayRate();

    float GetDecayTime();

    int GetRandomNumberForGame();

    float GetNegativeScoreMultiplier();

    float GetPupScoreMultiplier();

    /// <summary>
    /// Takes the chain length, so the returned chance can differ by chain length.
    /// </summary>
    float GetPupSpawnChance(int chainLength);

    PowerUpType GetPowerUpType();

    float GetClockPupTime();

    int GetStarPupMin();

    int GetStarPupReduce();

    int GetMaxBoardMultiplier();

    int GetBoardMultiplierIncrement();

    int GetEmergencyTimeDeduction();

    float GetEmergencyTimeMultiplier();

    float GetEmergencyTimeRemaining();

    int GetEmergencySquareNumber();

    string GetAudioForPowerup(PowerUpType type);

    float GetClickPitchStart();

    float GetClickPitchIncrement();

    List<TimeCoinRewards> GetTimeRewardTable();

    float GetMaxTime();

    float GetPreCountdown();
}

[System.Serializable]
public class PowerUpAudioLink
{
    public PowerUpType type;
    public string audioName;
}

[System.Serializable]
public class TimeCoinRewards
{
    [TimeString]
    public float timeMark;

    public int coinReward;
}

public class GameBoardData : ScriptableObject, IGameBoardData
{
    public int GridSizeX;
    public int GridSizeY;

    public int GoalNum;

    public float StartingTime;
    public float SecondsPerSquare;
    public float MaxTime;

    public float DecayRate;
    public float DecayTime;

    public float DecayMax;

    public float TimeFromBoardClear;

    /// <summary>
    /// RandomNumberCurve and PowerUpTypeCurve map a 0 to 1 draw to a value, while
    /// PowerUpSpawnChanceCurve maps a chain length to a probability.
    /// </summary>
    public AnimationCurve RandomNumberCurve;
    public AnimationCurve PowerUpSpawnChanceCurve;
    public AnimationCurve PowerUpTypeCurve;

    public float NegativeScoreMultiplier;
    public float PupScoreMultiplier;

    public float ClockPupTime;

    public int StarPupMin;
    public int StarPupReduce;

    public int BoardMultiplierMax;
    public int BoardMultiplierIncrement;

    public int EmergencySquareNumber;
    public float EmergencyTimeRemaining;
    public int EmergencyTimeDeduction;
    public float EmergencyTimeMultiplier;

    public List<PowerUpAudioLink> PowerUpAudio;

    public float ClickPitchStart;
    public float ClickPitchIncrement;

    public float preCountdown;

    public List<TimeCoinRewards> TimeRewards;

    public int GetGridSizeX()
    {
        return GridSizeX;
    }

    public int GetGridSizeY()
    {
        return GridSizeY;
    }

    public int GetGoalNum()
    {
        return GoalNum;
    }

    public float GetStartingTime()
    {
        return StartingTime;
    }

    public float GetSecondsPerSquare()
    {
        return SecondsPerSquare;
    }

    public float GetTimeFromBoardClear()
    {
        return TimeFromBoardClear;
    }

    public float GetDecayMax()
    {
        return DecayMax;
    }

    public float GetDecayRate()
    {
        return DecayRate;
    }

    public float GetDecayTime()
    {
        return DecayTime;
    }

    public int GetRandomNumberForGame()
    {
        // The curve turns the uniform draw into a value, and the cast truncates towards zero, so
        // 3.7 becomes 3 and -1.5 becomes -1.
        float range = Random.Range(0f, 1f);
        float value = RandomNumberCurve.Evaluate(range);
        return (int)(value);
    }

    public float GetNegativeScoreMultiplier()
    {
        return NegativeScoreMultiplier;
    }

    public float GetPupScoreMultiplier()
    {
        return PupScoreMultiplier;
    }

    public float GetPupSpawnChance(int chainLength)
    {
        // Here the curve's x axis is the chain length, not a random draw; GameBoard compares the
        // result against its own 0 to 1 draw.
        float pupChance = PowerUpSpawnChanceCurve.Evaluate(chainLength);
        return pupChance;
    }

    public PowerUpType GetPowerUpType()
    {
        float val = Random.Range(0f, 1f);
        // The curve result is truncated and clamped to 0..2, so only those three underlying enum
        // values can come out, whatever the curve returns.
        int value = (int)PowerUpTypeCurve.Evaluate(val);
        int clampVal = Mathf.Clamp(value, 0, 2);
        PowerUpType type = (PowerUpType)clampVal;

        return type;
    }

    public float GetClockPupTime()
    {
        return ClockPupTime;
    }

    public int GetStarPupMin()
    {
        return StarPupMin;
    }

    public int GetStarPupReduce()
    {
        return StarPupReduce;
    }

    public int GetMaxBoardMultiplier()
    {
        return BoardMultiplierMax;
    }

    public int GetBoardMultiplierIncrement()
    {
        return BoardMultiplierIncrement;
    }

    public int GetEmergencyTimeDeduction()
    {
        return EmergencyTimeDeduction;
    }

    public float GetEmergencyTimeMultiplier()
    {
        return EmergencyTimeMultiplier;
    }

    public float GetEmergencyTimeRemaining()
    {
        return EmergencyTimeRemaining;
    }

    public int GetEmergencySquareNumber()
    {
        return EmergencySquareNumber;
    }

    public string GetAudioForPowerup(PowerUpType type)
    {
        // The first matching entry wins; returns null when the type has no entry.
        for (int i = 0; i < PowerUpAudio.Count; i++)
        {
            if (type == PowerUpAudio[i].type)
                return PowerUpAudio[i].audioName;
        }
        return null;
    }

    public float GetClickPitchStart()
    { return ClickPitchStart; }

    public float GetClickPitchIncrement()
    { return ClickPitchIncrement; }

    public List<TimeCoinRewards> GetTimeRewardTable()
    {
        return TimeRewards;
    }

    public float GetMaxTime()
    {
        return MaxTime;
    }

    public float GetPreCountdown()
    {
        return preCountdown;
    }
}
