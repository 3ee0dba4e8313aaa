using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean engine, clean saved settings and the game's statics as at launch,
/// with the example's scene builders registered.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Engine.Reset();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
		UnityEngine.Random.InitState(7);
		DataPreferance.currentLevelNumber = 1;
		DataPreferance.numOfConsecutiveFailure = 0;
		DataPreferance.isSwipePrevented = false;
		DataPreferance.isFilling = false;
		HomeScrollManager.minPanelNum = 0;
		Grid.isGeneratePower = false;
		Scenes.Register();
	}

	public void Dispose()
	{
		File.Delete(PlayerPrefs.path);
		File.Delete(Path.Combine(Path.GetTempPath(), "Player.log"));
	}

	protected static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Engine.RunFrames(2);
	}

	protected static string LoadedScenes()
	{
		return string.Join(",", SceneManager.LoadedSceneNames);
	}

	/// <summary>
	/// Runs frames until the board has stopped filling.
	/// </summary>
	protected static void Settle()
	{
		Engine.RunFrames(2);
		for (int i = 0; i < 2000 && DataPreferance.isFilling; i++) Engine.RunFrame();
		Assert.False(DataPreferance.isFilling);
		// The level decides on the frame after a fill.
		Engine.RunFrames(2);
	}

	protected static void Refill(Grid grid)
	{
		grid.StartCoroutine(grid.Fill());
		Settle();
	}

	/// <summary>
	/// Loads level number in its scene and waits for the first fill.
	/// </summary>
	protected static Grid PlayLevel(int number, string scene = "LevelByScore")
	{
		DataPreferance.currentLevelNumber = number;
		Load(scene);
		Settle();
		return Object.FindObjectOfType<Grid>();
	}

	/// <summary>
	/// Every piece of a plain board made NORMAL, coloured RED GREEN / BLUE YELLOW in a 2x2 pattern
	/// that holds no match and no move; PURPLE and PINK are left for a test to place.
	/// </summary>
	protected static void KnownBoard(Grid grid)
	{
		for (int x = 0; x < grid.xDim; x++)
		{
			for (int y = 0; y < grid.yDim; y++)
			{
				if (grid.GetPieceFromCoordinate(x, y).Type != Grid.PieceType.NORMAL)
				{
					grid.ForceClearPiece(x, y, false);
					grid.SpawnNewPiece(x, y, Grid.PieceType.NORMAL, false);
				}
				Paint(grid, x, y, (PieceColor.ColorType)(x % 2 + 2 * (y % 2)));
			}
		}
	}

	protected static void Paint(Grid grid, int x, int y, PieceColor.ColorType color)
	{
		grid.GetPieceFromCoordinate(x, y).ColorComponent.SetTheColor(color);
	}

	protected static int Count(Grid grid, Grid.PieceType type)
	{
		return grid.GetPiecesOfType(type).Count;
	}

	protected static bool Shows(string text)
	{
		return Object.FindObjectsOfType<Text>().Any(t => t.text == text);
	}

	protected static AudioSource Speaker(AudioClip clip)
	{
		return ManagerGameSound.instance.GetComponents<AudioSource>().First(a => a.clip == clip);
	}
}
