/*
 * Builds a small deterministic GameBoard in code and plays one scoring round and one miss on it.
 * NewBoard resets the engine, then uses flat curves so every refilled square is 3 and no power-up
 * appears; the fact sets square values, enters them in order with SquareEntered, then calls
 * TryScore and checks score, time, square flags and the cleared chain.
 */
using UnityEngine;
using Xunit;

public class GameBoardTests
{
	/// <summary>
	/// Both keys hold the same value, so the curve gives that value anywhere in 0 to 1 and a
	/// curve-driven draw becomes a constant.
	/// </summary>
	static AnimationCurve Flat(float value) { return new AnimationCurve(new Keyframe(0f, value), new Keyframe(1f, value)); }

	/// <summary>A 5 by 5 board of 3s with goal 11 that never spawns a power-up; GameTests plays its rules on it too.</summary>
	internal static GameBoard NewBoard()
	{
		// Points the engine at a fresh temporary data folder before the board data is created.
		Game.Reset();
		var data = ScriptableObject.CreateInstance<GameBoardData>();
		data.GridSizeX = data.GridSizeY = 5;
		data.GoalNum = 11;
		data.StartingTime = 30f;
		data.SecondsPerSquare = 2f;
		data.MaxTime = 60f;
		data.NegativeScoreMultiplier = 2f;
		data.PupScoreMultiplier = 1.5f;
		data.ClockPupTime = 5f;
		data.StarPupMin = 2;
		data.StarPupReduce = 2;
		data.BoardMultiplierIncrement = 1;
		data.BoardMultiplierMax = 2;
		data.EmergencyTimeRemaining = 10f;
		data.EmergencySquareNumber = 4;
		data.EmergencyTimeDeduction = 2;
		data.EmergencyTimeMultiplier = 1.5f;
		data.RandomNumberCurve = Flat(3f);
		data.PowerUpSpawnChanceCurve = Flat(-1f);
		return new GameBoard(data, 0);
	}

	[Fact]
	public void AChainMakingTheGoalScoresAndAMissScoresNothing()
	{
		var board = NewBoard();
		board.squares[0].Value = 6;
		board.squares[1].Value = 6;
		board.squares[2].Value = -1;
		// 6 + 6 - 1 = 11, the goal set in NewBoard.
		for (int i = 0; i < 3; i++) Assert.True(board.SquareEntered(board.squares[i]));

		Assert.True(board.TryScore());
		Assert.Equal(18UL, board.TotalScore); // 3 squared, times 1 negative times 2
		// 30 starting seconds plus 3 squares at 2 seconds each; the chain is shorter than the
		// emergency length of 4, so no bonus.
		Assert.Equal(36f, board.TimeRemaining);
		Assert.All(board.squares.GetRange(0, 3), s => Assert.True(s.Value == 3 && s.hasBeenUsed && s.shouldReset));
		Assert.Empty(board.Chain);

		// 3 + 3 = 6 misses the goal: TryScore fails, the chain still empties and the first square
		// is flagged to reset its colour.
		board.SquareEntered(board.squares[5]);
		board.SquareEntered(board.squares[6]);
		Assert.False(board.TryScore());
		Assert.Equal(18UL, board.TotalScore);
		Assert.Empty(board.Chain);
		Assert.True(board.squares[5].resetColor);
	}
}
