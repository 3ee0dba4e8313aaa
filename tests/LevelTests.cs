/*
 * Drives the match-three levels through whole turns. A level is loaded and its first fill settles,
 * then a known colouring or a direct score is set up, and assertions read the on-screen texts, the
 * loaded scenes and the win flags. Move counts are cut with setExtraMove so that one or two swaps
 * end the level: level 1 starts with 20 moves and level 2 with 25, so -19 and -24 leave one.
 * Outcomes are read only after Settle plus extra frames or seconds, because the level decides on a
 * later frame and the result scene then opens beside the level scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using ColorType = PieceColor.ColorType;

public class LevelTests : GameTest
{
	/// <summary>
	/// Three pinks in row 0 after swapping (2,1) up.
	/// </summary>
	static void SwapAMatch(Grid grid)
	{
		// The known board holds no match, so the only match after the swap is the pink row built
		// here.
		KnownBoard(grid);
		Paint(grid, 0, 0, ColorType.PINK);
		Paint(grid, 1, 0, ColorType.PINK);
		Paint(grid, 2, 1, ColorType.PINK);
		// Moving the pink at (2,1) down into (2,0) completes (0,0), (1,0), (2,0) and spends one
		// move.
		Program.Swap(2, 1, 2, 0);
		// One move left after the refill, away from it.
		Paint(grid, 6, 6, ColorType.PURPLE);
		Paint(grid, 7, 6, ColorType.PURPLE);
		Paint(grid, 8, 7, ColorType.PURPLE);
	}

	/// <summary>
	/// Points for the level as if a piece worth them had been cleared.
	/// </summary>
	static void Score(Grid grid, int points)
	{
		// The piece at (0,0) is only given a score and handed to the level; nothing removes it
		// from the board.
		PieceGame piece = grid.GetPieceFromCoordinate(0, 0);
		piece.score = points;
		grid.level.OnPieceCleared(piece);
	}

	static string TextOf(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	[Fact]
	public void ScoreLevelShowsItsDataAndCountsUpClearedPiecesAfterTheFirstFill()
	{
		// Level 1 starts with 20 moves and a 600 target, and the score text stays empty until
		// something is cleared.
		Grid grid = PlayLevel(1);
		Assert.Equal("20", TextOf("txtMoves"));
		Assert.Equal("600", TextOf("txtTarget"));
		Assert.Equal("1", TextOf("txtLevelNumber"));
		Assert.Equal("", TextOf("txtScore"));
		SwapAMatch(grid);
		// The +10 floating text exists right after the swap, before any settling.
		Assert.Contains(Object.FindObjectsOfType<TextMesh>(), t => t.text == "+10");
		Settle();
		Engine.RunSeconds(3);
		// Three pinks at 10 each give 30, and cascades in the refill can add more, hence the lower
		// bound; the three seconds let the counting-up display reach its total.
		Assert.True(int.Parse(TextOf("txtScore")) >= 30);
		Assert.Equal("19", TextOf("txtMoves"));
	}

	/// <summary>
	/// The cases bracket the star steps: 290 lights none, 300 the first, 500 the second and 720 all
	/// three.
	/// </summary>
	[Theory]
	[InlineData(290, -1)]
	[InlineData(300, 0)]
	[InlineData(500, 1)]
	[InlineData(720, 2)]
	public void StarsComeAtTheirShareOfTheTarget(int score, int star)
	{
		Grid grid = PlayLevel(1);
		grid.level.ShowScoresAndStars(score);
		Engine.RunSeconds(2);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(i <= star, grid.level.stars[i].transform.Find("inner_image").GetComponent<Image>().enabled);
		}
		// The slider reads score over 720, so a score of 300 gives about 0.417.
		Assert.Equal(score / 720f, grid.level.mainSlider.value, 3);
	}

	[Fact]
	public void TargetReachedWithMovesLeftGivesBonusMovesThenTheWin()
	{
		Grid grid = PlayLevel(1);
		// 20 - 18 leaves two moves, and the 600 points meet the target before the swap, so the
		// level still has a move to spare when the target is already met.
		LevelScore.setExtraMove(-18);
		Score(grid, 600);
		Engine.RunSeconds(40);
		SwapAMatch(grid);
		Settle();
		Assert.True(Shows("Bonus Time"));
		Engine.RunSeconds(6);
		Assert.Equal("LevelByScore,SceneWinLose", LoadedScenes());
		Assert.True(GameWinLoseManager.isGameWin);
		Assert.True(GameWinLoseManager.numStarAchieved >= 1);
		// Each star earned is saved under the level's key and pays 50 coins, so two stars give
		// 100.
		Assert.Equal(GameWinLoseManager.numStarAchieved, PlayerPrefs.GetInt("StarRankingOfLevel1"));
		Assert.Equal(50 * GameWinLoseManager.numStarAchieved, DataPreferance.instance.getAvailableTotalCoin());
	}

	[Fact]
	public void MovesRunningOutBelowTheTargetLoses()
	{
		Grid grid = PlayLevel(1);
		// 20 - 19 leaves one move, which the swap spends while the score stays far under 600.
		LevelScore.setExtraMove(-19);
		Assert.Equal("1", TextOf("txtMoves"));
		SwapAMatch(grid);
		Settle();
		Engine.RunFrames(2);
		Assert.Equal("LevelByScore,SceneWinLose", LoadedScenes());
		Assert.False(GameWinLoseManager.isGameWin);
	}

	[Fact]
	public void GiftComesAfterTheSecondMove()
	{
		Grid grid = PlayLevel(1);
		// Each automatic swap counts as a move; the gift scene opens after the second one, not the
		// first.
		grid.autoSwapByElmevo();
		Settle();
		Assert.Equal("LevelByScore", LoadedScenes());
		grid.autoSwapByElmevo();
		Engine.RunFrames(2);
		Assert.Equal("LevelByScore,SceneGift", LoadedScenes());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PauseButtonAndEscapeOpenThePauseMenu(bool button)
	{
		PlayLevel(1);
		if (button) Program.Click("btnPause");
		else Input.PressKey(KeyCode.Escape);
		Engine.RunFrames(2);
		Assert.Equal("LevelByScore,ElmevoPauseMenu", LoadedScenes());
	}

	[Fact]
	public void EachConsecutiveFailureAndExtraMoveAddsMoves()
	{
		// Two recorded failures raise level 1's 20 moves to 28, and five extra moves then show 33
		// at once.
		DataPreferance.numOfConsecutiveFailure = 2;
		PlayLevel(1);
		Assert.Equal("28", TextOf("txtMoves"));
		LevelScore.setExtraMove(5);
		Assert.Equal("33", TextOf("txtMoves"));
	}

	[Fact]
	public void ObstacleLevelShowsItsTargetsAndCountsThemDown()
	{
		Grid grid = PlayLevel(2, "LevelByObstacle");
		LevelObstacle level = (LevelObstacle)grid.level;
		// Slot 0 shows the first obstacle kind with one to clear, and slot 3 a target of three.
		Assert.Equal("OBSTACLE_AA", level.obs_display[0].GetComponent<Image>().sprite.name);
		Assert.Equal("1", level.obs_display[0].transform.Find("num_text").GetComponent<Text>().text);
		Assert.Equal("3", level.obs_display[3].transform.Find("num_text").GetComponent<Text>().text);
		// Clearing (0,4) lowers slot 0 at once, while clearing (4,6) sends a flying piece, and
		// slot 3 drops only after it lands.
		grid.ClearPiece(0, 4, true);
		Assert.Equal("0", level.obs_display[0].transform.Find("num_text").GetComponent<Text>().text);
		grid.ClearPiece(4, 6, true);
		Assert.NotNull(GameObject.Find("FlyingPiece(Clone)"));
		Engine.RunSeconds(1.6f);
		Assert.Equal("2", level.obs_display[3].transform.Find("num_text").GetComponent<Text>().text);
	}

	[Theory]
	[InlineData(4)]
	[InlineData(3)]
	public void ObstacleLevelWithAllTargetsDoneGivesBonusMovesThenTheWin(int slots)
	{
		Grid grid = PlayLevel(2, "LevelByObstacle");
		LevelObstacle level = (LevelObstacle)grid.level;
		// Keeping only three slots checks that the win does not depend on the fourth display.
		level.obs_display = level.obs_display.Take(slots).ToArray();
		LevelObstacle.setExtraMove(-23);
		// Nine cells are cleared in this order, repeated cells included, with a full refill after
		// each, until every target is met while two moves remain.
		int[][] clears = { new[] { 2, 4 }, new[] { 2, 4 }, new[] { 2, 2 }, new[] { 6, 2 }, new[] { 3, 6 }, new[] { 3, 6 }, new[] { 4, 6 }, new[] { 5, 6 }, new[] { 5, 6 } };
		foreach (int[] cell in clears)
		{
			grid.ClearPiece(cell[0], cell[1], true);
			Refill(grid);
		}
		Assert.True(Shows("Bonus Time"));
		Engine.RunSeconds(6);
		Assert.Equal("LevelByObstacle,SceneWinLose", LoadedScenes());
		Assert.True(GameWinLoseManager.isGameWin);
	}

	[Fact]
	public void ObstacleLevelLosesWhenMovesRunOutFirst()
	{
		Grid grid = PlayLevel(2, "LevelByObstacle");
		LevelObstacle.setExtraMove(-24);
		// 25 - 24 leaves one move, shown as 1, and a single automatic swap spends it with targets
		// still open.
		Assert.True(Shows("1"));
		grid.autoSwapByElmevo();
		Settle();
		Engine.RunFrames(2);
		Assert.Equal("LevelByObstacle,SceneWinLose", LoadedScenes());
		Assert.False(GameWinLoseManager.isGameWin);
	}

	[Theory]
	[InlineData(0, false)]
	[InlineData(700, true)]
	public void TimedLevelIsDecidedAtTimeOutByItsTarget(int points, bool win)
	{
		// The timed scene uses level 1's data; it is still open after 55 seconds and shows the
		// result within six more.
		Grid grid = PlayLevel(1, "Level-2");
		Assert.Equal("1", TextOf("txtLevelNumber"));
		Score(grid, points);
		Engine.RunSeconds(55);
		Assert.Equal("Level-2", LoadedScenes());
		Engine.RunSeconds(6);
		Assert.Equal("Level-2,SceneWinLose", LoadedScenes());
		Assert.Equal(win, GameWinLoseManager.isGameWin);
	}
}
