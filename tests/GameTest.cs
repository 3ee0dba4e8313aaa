using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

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
}
