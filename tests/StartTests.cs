/*
 * Covers the main menu, the level data reader and the board command runner. Each main-menu button
 * replaces the menu with its own scene, and level data reads back as stored and wraps past the
 * last level. A swap command that does not fit the loaded board throws FormatException without
 * spending a move.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Theory]
	[InlineData("btnPlay", "Home_1")]
	[InlineData("btnMoreGames", "Level-2")]
	[InlineData("btnFbLike", "Level-3")]
	public void MainMenuButtonsOpenTheirScenes(string button, string scene)
	{
		Load("MainMenu");
		Program.Click(button);
		Engine.RunFrames(2);
		Assert.Equal(scene, LoadedScenes());
	}

	[Fact]
	public void ReadLevelDataReadsTheLevelAndWrapsPastTheLast()
	{
		ReadLevelData data = new ReadLevelData();
		Assert.Equal("elemt", data.getLevelTypeOf(2));
		Assert.Equal(25, data.getLevelMovesOf(2));
		Assert.Equal(600, data.getLevelTargetScoreOf(2));
		Assert.Equal("OBSTACLE_AA.-1|OBSTACLE_BB.-1|OBSTACLE_TOP.-1|OBSTACLE_DOWN.3", data.getLevelTargetObstacleOf(2));
		// The piece matrix is 9 by 9; passing true returns a second matrix for the same level.
		string[,] pieces = data.LoadMatrixOfLevel(2, false);
		Assert.Equal(9, pieces.GetLength(0));
		Assert.Equal(9, pieces.GetLength(1));
		Assert.Equal("A1", pieces[1, 4]);
		Assert.Equal("K2", pieces[3, 6]);
		Assert.Equal("a", data.LoadMatrixOfLevel(2, true)[0, 0]);
		// Level 36 wraps back to level 1's data.
		Assert.Equal("score", data.getLevelTypeOf(36));
		Assert.Equal(data.getBasicInfoOfLevel(1), data.getBasicInfoOfLevel(36));
	}

	[Fact]
	public void BoardCommandsThatDontFitTheScreenAreRefusedAndTheNextRuns()
	{
		Load("MainMenu");
		// With no board loaded, a swap command is refused.
		Assert.Throws<FormatException>(() => Program.Run(new[] { "swap", "0", "0", "1", "0" }));
		Grid grid = PlayLevel(1);
		KnownBoard(grid);
		Paint(grid, 0, 0, PieceColor.ColorType.PINK);
		Paint(grid, 1, 0, PieceColor.ColorType.PINK);
		Paint(grid, 2, 1, PieceColor.ColorType.PINK);
		// Column 9 lies past the 9-wide board. The refusal spends no move, so 20 is still shown,
		// and the valid swap after it completes the pink row and leaves 19.
		Assert.Throws<FormatException>(() => Program.Run(new[] { "swap", "8", "8", "9", "8" }));
		Assert.True(Shows("20"));
		Program.Run(new[] { "swap", "2", "1", "2", "0" });
		Assert.True(Shows("19"));
	}
}
