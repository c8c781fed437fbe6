/*
 * Plays whole games through the UI with Player clicks, drags and waits, reading labels back, and
 * also checks GameBoard rules directly on the board from GameBoardTests.NewBoard. Numbers reads
 * the grid's labels, Eleven searches them depth-first for a chain worth 11, and Play sets square
 * values, enters them and releases. The UI facts assume a 5 by 5 grid under "squares".
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	static string Text(string path) { return Player.Find(path).GetComponent<Text>().text; }

	/// <summary>
	/// Parsed with the invariant culture, so the label must use a dot whatever the current culture;
	/// the de-DE fact depends on this.
	/// </summary>
	static float TimeLeft() { return float.Parse(Text("img_Timer"), CultureInfo.InvariantCulture); }

	/// <summary>The numbers the board shows; a power-up square shows none and counts 0.</summary>
	static int[] Numbers()
	{
		// Each child of "squares" is one square whose first child is its number label.
		var grid = Player.Find("squares").transform;
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetChild(0))
			.Select(t => t.gameObject.activeSelf ? int.Parse(t.GetComponent<Text>().text) : 0).ToArray();
	}

	/// <summary>A path of orthogonal neighbours (2 to 4 squares) whose numbers sum to 11.</summary>
	static List<int> Eleven(int[] n, List<int> path = null, int sum = 0)
	{
		// The top call tries each of the 25 squares as a start; First throws if no square starts a
		// path to 11.
		if (path == null) return Enumerable.Range(0, 25).Select(i => Eleven(n, new List<int> { i }, n[i])).First(p => p != null);
		// A single square never counts, even one showing 11.
		if (path.Count > 1 && sum == 11) return path;
		// Paths stop at 4 squares.
		if (path.Count == 4) return null;
		int last = path[path.Count - 1];
		// Up, down, left and right; -1 marks a step off the row, e.g. from 9 (last column) the
		// right step is -1 rather than 10 on the next row.
		foreach (int next in new[] { last - 5, last + 5, last % 5 > 0 ? last - 1 : -1, last % 5 < 4 ? last + 1 : -1 })
			if (next >= 0 && next < 25 && !path.Contains(next)) {
				// Append makes a new list, so each branch keeps its own path.
				var found = Eleven(n, path.Append(next).ToList(), sum + n[next]);
				if (found != null) return found;
			}
		return null;
	}

	[Fact]
	public void AGameFromTheHomeMenuScoresPausesAndEndsOnTheGameOverScreen()
	{
		Game.Home();
		Random.InitState(11);
		Player.Click("btn_Play");
		Player.Wait(2);
		// txt_Sum first shows one digit from 1 to 3, and reads 0 five seconds later, before any
		// chain is drawn.
		Assert.Matches("^[123]$", Text("txt_Sum"));
		Player.Wait(5);
		Assert.Equal("0", Text("txt_Sum"));

		var n = Numbers();
		var chain = Eleven(n);
		int negatives = chain.Count(i => n[i] < 0);
		// Chain length squared, doubled per negative; e.g. 3 squares with one negative give 9 × 2
		// = 18.
		int score = chain.Count * chain.Count * (negatives > 0 ? negatives * 2 : 1);
		float time = TimeLeft();
		Player.Drag(chain.Select(i => "squares/" + i).ToArray());
		Assert.Equal("11", Text("txt_Sum"));
		// The score label is read one frame after the drag.
		Player.Frames(1);
		Assert.Equal(score.ToString(), Text("txt_Score"));
		Assert.True(TimeLeft() > time);
		Player.Wait(1);

		n = Numbers();
		// i % 5 < 4 keeps both squares of the pair in one row; the first pair not summing to 11 is
		// used.
		int wrong = Enumerable.Range(0, 24).First(i => i % 5 < 4 && n[i] + n[i + 1] != 11);
		Player.Drag("squares/" + wrong, "squares/" + (wrong + 1));
		Player.Wait(1);
		Assert.Equal(score.ToString(), Text("txt_Score"));

		Player.Click("btn_Pause");
		// Read after pausing, the time must not move over the next 2 seconds.
		time = TimeLeft();
		Player.Wait(2);
		Assert.Contains("btn_Resume", Player.Screen());
		Assert.Equal(time, TimeLeft());
		Player.Click("btn_Resume");
		Player.Wait(1);
		Assert.DoesNotContain("btn_Resume", Player.Screen());
		Assert.Matches("^[123]$", Text("txt_Sum"));

		// Waits in 1 second steps, at most 60 times, until the timer is at or below 0.1.
		for (int i = 0; i < 60 && TimeLeft() > 0.1f; i++) Player.Wait(1);
		Assert.True(AudioManager.Instance.countDownSource.isPlaying);
		Assert.Equal(new Color(0.9f, 0.2f, 0.2f), Player.Find("img_Timer").GetComponent<Image>().color);
		Player.Wait(10);
		Assert.Equal(score.ToString(), Text("txt_Score"));
		Assert.Contains("New high score!", Player.Screen());
		// A fresh data folder means no earlier coins, so the 2 earned is also the total.
		Assert.Equal("+2", Text("txt_CoinsEarned"));
		Assert.Equal("2", Text("txt_Coins"));
		Assert.Equal((ulong)score, PlayerDataManager.Instance.highScore);

		Player.Click("btn_Home");
		Player.Wait(2);
		Assert.Equal("2", Text("txt_Coins"));
		Assert.Equal(score.ToString(), Text("txt_HighScore"));
	}

	[Fact]
	public void AGameEarnsAtLeastOneCoinAndTheCoinDoublerDoublesIt()
	{
		Game.Home();
		PlayerDataManager.Instance.OwnsCoinDoubler = true;
		Player.Click("btn_Play");
		Player.Wait(1);
		// A single reward mark at 600 seconds that the 70 second wait never reaches, so the coins
		// earned come without a time reward and the doubler makes them +2.
		Object.FindObjectOfType<GamescreenOverlord>().boardData.TimeRewards = new List<TimeCoinRewards> { new TimeCoinRewards { timeMark = 600f, coinReward = 5 } };
		Player.Wait(70);
		Assert.Equal("+2", Text("txt_CoinsEarned"));
		Assert.DoesNotContain("New high score!", Player.Screen());
	}

	[Fact]
	public void TheTimerBarShowsTheTimeLeftOnADecimalCommaMachine()
	{
		var culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			Game.Home();
			Player.Click("btn_Play");
			Player.Wait(6);
			// The bar's fill must equal the parsed seconds left, to 5 decimal places.
			Assert.Equal(TimeLeft(), Player.Find("img_Timer").GetComponent<Image>().fillAmount, 5);
		} finally {
			// Restored in finally so a failed assert leaves later tests on the original culture.
			CultureInfo.CurrentCulture = culture;
		}
	}

	/// <summary>Sets the squares' numbers, enters them as a chain and releases.</summary>
	static bool Play(GameBoard board, params (int at, int value)[] chain)
	{
		// All values are set before any square is entered.
		foreach (var (at, value) in chain) board.squares[at].Value = value;
		foreach (var (at, _) in chain) Assert.True(board.SquareEntered(board.squares[at]));
		return board.TryScore();
	}

	[Fact]
	public void PowerUpsBombTheirNeighboursLowerTheNumbersAndAddTime()
	{
		var board = GameBoardTests.NewBoard();
		board.squares[24].SetPowerUp(PowerUpType.BOMB);
		// Bomb square 0 plus 11 reaches the goal.
		Assert.True(Play(board, (24, 0), (23, 11)));
		Assert.Equal(24UL, board.TotalScore); // the corner's 4 squares: 16, times 1.5 for the power-up
		// The bomb in corner 24 also uses 19, 23 and diagonal 18: the 2 by 2 corner block.
		Assert.Equal(new[] { 18, 19, 23, 24 }, board.squares.Where(s => s.hasBeenUsed).Select(s => s.GridPosition));

		board.squares[0].SetPowerUp(PowerUpType.STAR);
		board.squares[3].Value = 3;
		board.squares[5].Value = 2;
		// The star lowers square 3 from 3 to 1, a reduction of 2.
		Assert.True(Play(board, (0, 0), (1, 11)));
		Assert.Equal(1, board.squares[3].Value);
		Assert.True(board.squares[3].shouldReset);
		Assert.Equal(2, board.squares[5].Value); // not above the star's minimum

		// 20 seconds is above the emergency threshold of 10, so no emergency bonus applies.
		board.TimeRemaining = 20f;
		board.squares[10].SetPowerUp(PowerUpType.CLOCK);
		Assert.True(Play(board, (10, 0), (11, 11)));
		Assert.Equal(29f, board.TimeRemaining); // 5 from the clock, 2 a square
	}

	[Fact]
	public void UsingEverySquareRaisesTheBoardMultiplierUpToItsMaximum()
	{
		var board = GameBoardTests.NewBoard();
		for (int clear = 1; clear <= 2; clear++) {
			// Marking every square used makes this chain the one that clears the board.
			board.squares.ForEach(s => s.hasBeenUsed = true);
			Assert.True(Play(board, (0, 8), (1, 3)));
			// The first clear raises the multiplier from 1 to 2; the second would reach 3 but the
			// maximum is 2.
			Assert.Equal(2, board.boardMultiplier);
			Assert.DoesNotContain(board.squares, s => s.hasBeenUsed);
		}
		Assert.Equal(4UL + 8UL, board.TotalScore); // 4 before the first clear, 4 times 2 after it
	}

	[Fact]
	public void TimeIsAddedPerSquareWithTheEmergencyBonusAndUpToTheMaximum()
	{
		var board = GameBoardTests.NewBoard();
		// 5 seconds is below the emergency threshold of 10, and this chain has the emergency
		// length of 4.
		board.TimeRemaining = 5f;
		Assert.True(Play(board, (0, 3), (1, 3), (2, 3), (3, 2)));
		Assert.Equal(12f, board.TimeRemaining); // 4 squares + (4 - 2) * 1.5
		board.TimeRemaining = 5f;
		// 4 + 4 + 3 = 11 over 3 squares.
		Assert.True(Play(board, (5, 4), (6, 4), (7, 3)));
		Assert.Equal(11f, board.TimeRemaining); // fewer than 4 squares: 2 seconds each
		board.TimeRemaining = 58f;
		// 58 + 2 × 2 = 62, capped at the maximum of 60.
		Assert.True(Play(board, (10, 8), (11, 3)));
		Assert.Equal(60f, board.TimeRemaining);
	}

	[Fact]
	public void GoingBackUndoesTheLastStepAndDiagonalOrUsedSquaresAreRefused()
	{
		var board = GameBoardTests.NewBoard();
		board.squares.ForEach(s => s.Value = 3);
		foreach (int i in new[] { 0, 1, 2 }) Assert.True(board.SquareEntered(board.squares[i]));
		// Square 8 is diagonal to square 2 and is refused.
		Assert.False(board.SquareEntered(board.squares[8]));
		// Square 1 is already in the chain.
		Assert.False(board.SquareEntered(board.squares[1]));
		// Square 0 is two steps back, not the one before the last, so nothing is undone.
		Assert.False(board.CheckRemoveLatest(board.squares[0]));

		// Stepping back onto 1 removes 2, leaving 3 + 3 = 6.
		Assert.True(board.CheckRemoveLatest(board.squares[1]));
		Assert.Equal(2, board.LastSquareRemoved.GridPosition);
		Assert.False(board.squares[2].inUse);
		Assert.Equal(6, board.GetSum());
		Assert.True(board.SquareEntered(board.squares[6]));
		Assert.True(board.CheckRemoveLatest(board.squares[1]));
		Assert.True(board.CheckRemoveLatest(board.squares[0]));
		// The chain's first square can't be removed by going back.
		Assert.False(board.CheckRemoveLatest(board.squares[0]));
		Assert.Equal(new[] { board.squares[0] }, board.Chain);
	}
}
