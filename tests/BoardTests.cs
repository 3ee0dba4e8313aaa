/*
 * Each test plays a level through the stub engine and checks the grid it builds. It makes moves
 * with Program.Swap and Program.Press and advances time with Engine.RunFrame, RunFrames or
 * RunSeconds, then checks piece types, obstacle strengths, the count of EMPTY cells and the text
 * on show. Most tests first call KnownBoard and Paint chosen cells so that a swap completes a line
 * of known length and colour. Coordinates run 0 to 8, so the board is 9 by 9 and a full row or
 * column is 9 cells.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using PieceType = Grid.PieceType;
using ColorType = PieceColor.ColorType;

public class BoardTests : GameTest
{
	[Fact]
	public void BoardIsBuiltFromTheLevelLayout()
	{
		Grid grid = PlayLevel(2, "LevelByObstacle");
		Assert.Equal(PieceType.OBSTACLE_AA, grid.GetPieceFromCoordinate(1, 4).Type);
		Assert.Equal(1, grid.GetPieceFromCoordinate(3, 4).StrengthComponent.theStrength);
		Assert.Equal(2, grid.GetPieceFromCoordinate(5, 4).StrengthComponent.theStrength);
		Assert.Equal(PieceType.OBSTACLE_DD, grid.GetPieceFromCoordinate(7, 4).Type);
		Assert.Equal(PieceType.OBSTACLE_TOP, grid.GetPieceFromCoordinate(6, 2).Type);
		Assert.Equal(new[] { 1, 0, 1 }, Object.FindObjectsOfType<PieceGame>().Where(p => p.Type == PieceType.OBSTACLE_DOWN).OrderBy(p => p.X).Select(p => p.StrengthComponent.theStrength));
		// 81 background tiles is one for every cell of the 9 by 9 board.
		Assert.Equal(81, grid.transform.Cast<Transform>().Count(t => t.name.StartsWith("BackgroundTile")));
		Assert.Equal(4, grid.transform.Cast<Transform>().Count(t => t.name == "bgCorner(Clone)"));
		Assert.Equal(0, Count(grid, PieceType.EMPTY));
	}

	[Fact]
	public void FillDropsPiecesBesideGapsAndRefillsFromTheTop()
	{
		Grid grid = PlayLevel(3);
		Assert.Equal(PieceType.GAP, grid.GetPieceFromCoordinate(4, 4).Type);
		Assert.Equal(PieceType.GAP, grid.GetPieceFromCoordinate(0, 8).Type);
		// Five tiles fewer than the full 81, though only two cells are checked as GAP.
		Assert.Equal(76, grid.transform.Cast<Transform>().Count(t => t.name.StartsWith("BackgroundTile")));
		Assert.True(grid.GetPieceFromCoordinate(4, 5).IsMovable());
		Assert.Equal(0, Count(grid, PieceType.EMPTY));
		grid.ClearColumn(2);
		// Column 2 holds neither gap, so clearing it empties all 9 of its cells.
		Assert.Equal(9, Count(grid, PieceType.EMPTY));
		Refill(grid);
		Assert.Equal(0, Count(grid, PieceType.EMPTY));
	}

	[Fact]
	public void SwapThatMatchesClearsCountsAMoveAndRefills()
	{
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		// Pink at (0,0) and (1,0), and the swap brings the pink at (2,1) into (2,0), which makes
		// three in row 0 and leaves 3 empty cells.
		Paint(grid, 0, 0, ColorType.PINK);
		Paint(grid, 1, 0, ColorType.PINK);
		Paint(grid, 2, 1, ColorType.PINK);
		Program.Swap(2, 1, 2, 0);
		Assert.Equal(3, Count(grid, PieceType.EMPTY));
		Settle();
		Assert.Equal(0, Count(grid, PieceType.EMPTY));
		// The next test still shows 20 after two swaps that bounce back, so only a swap that
		// matches spends a move.
		Assert.True(Shows("19"));
	}

	[Fact]
	public void WrongSwapBouncesBackAndEverySecondOneShowsHowToPlay()
	{
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		PieceGame first = grid.GetPieceFromCoordinate(0, 0);
		Program.Swap(0, 0, 1, 0);
		Assert.True(Speaker(ManagerGameSound.instance.clipWrongAnswer).isPlaying);
		Engine.RunSeconds(1);
		Assert.Same(first, grid.GetPieceFromCoordinate(0, 0));
		Assert.Equal(grid.GetWorldPosition(0, 0), first.transform.position);
		// After the first wrong swap no extra scene is loaded; the second one adds SceneHowToPlay.
		Assert.Equal("LevelByScore", LoadedScenes());
		Program.Swap(0, 0, 1, 0);
		// Scene loads are queued and take effect only when the engine steps frames, so the
		// additive load needs frames before LoadedScenes can show it.
		Engine.RunFrames(2);
		Assert.Equal("LevelByScore,SceneHowToPlay", LoadedScenes());
		Assert.True(Shows("20"));
	}

	/// <summary>
	/// The same paint and swap as the matching test would leave 3 empty cells, so 0 empty cells
	/// shows the swap was refused in each case.
	/// </summary>
	[Theory]
	[InlineData("filling")]
	[InlineData("game over")]
	[InlineData("how to play")]
	public void NoSwapWhileFillingAfterGameOverOrDuringHowToPlay(string when)
	{
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		Paint(grid, 0, 0, ColorType.PINK);
		Paint(grid, 1, 0, ColorType.PINK);
		Paint(grid, 2, 1, ColorType.PINK);
		// Fill is only started here; no frame runs before the swap, so the grid is still filling
		// when the swap comes.
		if (when == "filling") grid.StartCoroutine(grid.Fill());
		if (when == "game over") DataPreferance.isGameOver = true;
		if (when == "how to play") LoadAdditive("SceneHowToPlay");
		Program.Swap(2, 1, 2, 0);
		Assert.Equal(0, Count(grid, PieceType.EMPTY));
	}

	static void LoadAdditive(string scene)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
		Engine.RunFrames(2);
	}

	/// <summary>
	/// Column case: pink at (0,0), (1,0) and (3,0), and the swap from (2,1) fills (2,0), giving
	/// four along row 0. Row case: pink at (2,0), (2,1) and (2,3), and the swap from (3,2) fills
	/// (2,2), giving four down column 2. A vertical swap gives COLUMN_CLEAR and a horizontal one
	/// gives ROW_CLEAR, whichever way the four runs.
	/// </summary>
	[Theory]
	[InlineData(3, 2, 2, 2, PieceType.ROW_CLEAR)]
	[InlineData(2, 1, 2, 0, PieceType.COLUMN_CLEAR)]
	public void FourBySwapGivesARowOrColumnClearByTheSwapDirection(int x1, int y1, int x2, int y2, PieceType expected)
	{
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		// Along row 0 for the column swap, down column 2 for the row swap.
		foreach (int i in new[] { 0, 1, 3 })
		{
			if (expected == PieceType.COLUMN_CLEAR) Paint(grid, i, 0, ColorType.PINK);
			else Paint(grid, x2, i, ColorType.PINK);
		}
		Paint(grid, x1, y1, ColorType.PINK);
		Program.Swap(x1, y1, x2, y2);
		Assert.Equal(expected, grid.GetPieceFromCoordinate(x2, y2).Type);
	}

	[Theory]
	[InlineData(4, new[] { PieceType.ROW_CLEAR, PieceType.COLUMN_CLEAR, PieceType.COLUMN_AND_ROW, PieceType.SURROUND, PieceType.SURROUND_PLUS })]
	[InlineData(5, new[] { PieceType.RAINBOW, PieceType.SURROUND, PieceType.SURROUND_PLUS })]
	public void MatchFoundWhileRefillingGivesARandomSpecial(int length, PieceType[] allowed)
	{
		Grid grid = PlayLevel(1);
		// Six seeds give the random choice several draws; each pass resets the board before it
		// paints.
		for (int seed = 0; seed < 6; seed++)
		{
			UnityEngine.Random.InitState(seed);
			KnownBoard(grid);
			for (int x = 0; x < length; x++) Paint(grid, x, 0, ColorType.PINK);
			Assert.True(grid.ClearAllValidMatches());
			// Of the cleared run exactly one cell must hold a piece again, and that piece is the
			// special.
			PieceGame special = Enumerable.Range(0, length).Select(x => grid.GetPieceFromCoordinate(x, 0)).Single(p => p.Type != PieceType.EMPTY);
			Assert.Contains(special.Type, allowed);
			Settle();
		}
	}

	/// <summary>
	/// 9 is one full row or column; 17 is a full row and a full column sharing the centre cell (9 +
	/// 9 - 1).
	/// </summary>
	[Theory]
	[InlineData(PieceType.ROW_CLEAR, 9)]
	[InlineData(PieceType.COLUMN_CLEAR, 9)]
	[InlineData(PieceType.COLUMN_AND_ROW, 17)]
	[InlineData(PieceType.SURROUND, 9)]
	[InlineData(PieceType.SURROUND_PLUS, 15)]
	public void ClearedSpecialClearsWhatItsTypeNames(PieceType type, int cleared)
	{
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		// The cell is emptied first so that the special can be spawned into it.
		grid.ForceClearPiece(4, 4, false);
		grid.SpawnNewPiece(4, 4, type, true);
		Assert.True(grid.ClearPiece(4, 4, true));
		Assert.Equal(cleared, Count(grid, PieceType.EMPTY));
	}

	[Fact]
	public void RainbowSwappedWithAColourClearsThatColour()
	{
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		grid.ForceClearPiece(4, 4, false);
		grid.SpawnNewPiece(4, 4, PieceType.RAINBOW, true);
		Program.Swap(4, 4, 5, 4);
		Assert.Equal(21, Count(grid, PieceType.EMPTY));
		// No RAINBOW is left, so the rainbow's own cell is among the 21 cleared.
		Assert.Equal(0, Count(grid, PieceType.RAINBOW));
		Assert.DoesNotContain(grid.GetPiecesOfType(PieceType.NORMAL), p => p.ColorComponent.Color == ColorType.GREEN);
	}

	[Theory]
	[InlineData(3, "Good")]
	[InlineData(4, "Nice")]
	[InlineData(6, "Exciting")]
	public void CascadesShowTheirWord(int passes, string word)
	{
		Grid grid = PlayLevel(1);
		Engine.RunSeconds(2);
		grid.level.OnNumOfAutoClearHappened(passes);
		Assert.True(Shows(word));
	}

	[Fact]
	public void ObstaclesLoseAHitWhenANeighbourClearsAndBreakAtZero()
	{
		// Per the layout test, (3,4) starts at strength 1 and (5,4) at 2. Clearing (4,4) between
		// them takes each down by one, to 0 and 1.
		Grid grid = PlayLevel(2, "LevelByObstacle");
		grid.ClearPiece(4, 4, true);
		Assert.Equal(0, grid.GetPieceFromCoordinate(3, 4).StrengthComponent.theStrength);
		Assert.Equal(1, grid.GetPieceFromCoordinate(5, 4).StrengthComponent.theStrength);
		// (2,4) touches both (1,4) and (3,4); the hit breaks each of them into an EMPTY cell.
		grid.ClearPiece(2, 4, true);
		Assert.Equal(PieceType.EMPTY, grid.GetPieceFromCoordinate(1, 4).Type);
		Assert.Equal(PieceType.EMPTY, grid.GetPieceFromCoordinate(3, 4).Type);
	}

	[Fact]
	public void UnderLayerTakesAHitWhenItsCellClears()
	{
		Grid grid = PlayLevel(2, "LevelByObstacle");
		PieceGame under = Object.FindObjectsOfType<PieceGame>().Single(p => p.Type == PieceType.OBSTACLE_DOWN && p.X == 3);
		// The first clear above the under layer takes its strength to 0 but does not clear it;
		// only a clear after the refill does.
		grid.ClearPiece(3, 6, true);
		Assert.Equal(0, under.StrengthComponent.theStrength);
		Assert.False(under.ClearableComponent.IsBeingCleared);
		Refill(grid);
		grid.ClearPiece(3, 6, true);
		Assert.True(under.ClearableComponent.IsBeingCleared);
	}

	[Fact]
	public void CageClearedAfterTheFirstFillBecomesANormalPieceOfItsColour()
	{
		Grid grid = PlayLevel(2, "LevelByObstacle");
		// (6,2) holds the OBSTACLE_TOP cage, and the piece freed from it must keep the cage's
		// colour.
		ColorType color = grid.GetPieceFromCoordinate(6, 2).ColorComponent.Color;
		grid.ClearPiece(6, 2, true);
		PieceGame freed = grid.GetPieceFromCoordinate(6, 2);
		Assert.Equal(PieceType.NORMAL, freed.Type);
		Assert.Equal(color, freed.ColorComponent.Color);
	}

	[Fact]
	public void HintPairIsNudgedFiveSecondsAfterAFill()
	{
		PlayLevel(1);
		// At 4.8 seconds nothing is tilted yet; 0.3 seconds later exactly the two pieces of the
		// hinted pair are.
		Engine.RunSeconds(4.8f);
		Assert.Equal(0, Object.FindObjectsOfType<PieceGame>().Count(p => p.transform.rotation.eulerAngles.z != 0));
		Engine.RunSeconds(0.3f);
		Assert.Equal(2, Object.FindObjectsOfType<PieceGame>().Count(p => p.transform.rotation.eulerAngles.z != 0));
	}

	[Fact]
	public void BoardWithNoMoveShowsNoMatchesAndIsRefilled()
	{
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		PieceGame old = grid.GetPieceFromCoordinate(4, 4);
		grid.StartCoroutine(grid.Fill());
		Engine.RunSeconds(0.5f);
		Assert.True(Shows("No Matches"));
		// Waits up to 200 frames for the board to start clearing; the cap stops the test from
		// hanging if it never does.
		for (int i = 0; i < 200 && Count(grid, PieceType.EMPTY) == 0; i++) Engine.RunFrame();
		Assert.True(DataPreferance.isFilling);
		Engine.RunSeconds(3);
		// Unity's null comparison is true for a destroyed object, so this checks that the old
		// piece was replaced.
		Assert.True(old == null);
		Assert.Equal(0, Count(grid, PieceType.EMPTY));
	}

	[Fact]
	public void GamePowerTurnsThePressedPieceIntoItsSpecialAndIsUsedUp()
	{
		Grid grid = PlayLevel(2, "LevelByObstacle");
		grid.SendMessage("activateGamePower", 3);
		// Pressing the obstacle at (1,4) leaves it as it is; the power is still held for the press
		// at (0,0).
		Program.Press(1, 4);
		Assert.Equal(PieceType.OBSTACLE_AA, grid.GetPieceFromCoordinate(1, 4).Type);
		Program.Press(0, 0);
		Assert.Equal(PieceType.RAINBOW, grid.GetPieceFromCoordinate(0, 0).Type);
		// Using the power sets its stored count to -1, so the later press at (0,1) leaves a NORMAL
		// piece.
		Assert.Equal(-1, PlayerPrefs.GetInt("GamePower3"));
		Program.Press(0, 1);
		Assert.Equal(PieceType.NORMAL, grid.GetPieceFromCoordinate(0, 1).Type);
		grid.SendMessage("activateGamePower", 1);
		Program.Swap(0, 2, 1, 2);
		Settle();
		Assert.True(Shows("24"));
	}

	[Fact]
	public void SpawnPieceAtRandomPositionPutsASpecialOnANormalCell()
	{
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		// Retries until the call reports that it placed the piece.
		while (!grid.SpawnPieceAtRandomPosition(PieceType.SURROUND)) { }
		Assert.Equal(1, Count(grid, PieceType.SURROUND));
		// One SURROUND and 80 NORMAL account for all 81 cells.
		Assert.Equal(80, Count(grid, PieceType.NORMAL));
	}
}
