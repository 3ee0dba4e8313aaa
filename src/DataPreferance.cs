/*
 * Keeps run-time flags and counters in static fields that any code can read and write. It also
 * wraps the PlayerPrefs keys for settings and progress behind one static instance; each getter
 * supplies the default used when nothing has been saved.
 */
using UnityEngine;

/// <summary>
/// The game's state: flags shared by the board and the levels, and what is saved with PlayerPrefs.
/// </summary>
public class DataPreferance
{
	public static DataPreferance instance = new DataPreferance();

	public static int currentLevelNumber = 1;
	public static bool isGameOver = false;
	public static bool isFilling = false;
	public static bool isSwipePrevented = false;
	public static bool isSwipedPieceMovingCompleted = true;
	public static bool isClearPieceEffectsCompleted = true;
	public static bool isBoardVibrating = false;
	public static bool isFirstGiftOfLevelTaken = false;
	public static int numOfConsecutiveFailure = 0;

	public static string dev_android_url = "market://search?q=pub:Sample+Studio";
	public static string dev_ios_url = "https://apps.apple.com/developer/sample-studio/id000000000";

	public bool isSFXEnable()
	{
		// Stored as 1 or 0: an unsaved setting reads as enabled, and any value but 1 reads as
		// disabled.
		return PlayerPrefs.GetInt("SFXEnable", 1) == 1;
	}

	public void isSFXEnable(bool enable)
	{
		PlayerPrefs.SetInt("SFXEnable", enable ? 1 : 0);
	}

	public bool isBGMusicEnable()
	{
		return PlayerPrefs.GetInt("BGMusicEnable", 1) == 1;
	}

	public void isBGMusicEnable(bool enable)
	{
		PlayerPrefs.SetInt("BGMusicEnable", enable ? 1 : 0);
	}

	public int getTillUnlockedTotalLevel()
	{
		return PlayerPrefs.GetInt("TillUnlockedTotalLevel", 0);
	}

	public void setTillUnlockedTotalLevel(int totalLevel)
	{
		PlayerPrefs.SetInt("TillUnlockedTotalLevel", totalLevel);
	}

	public int getStarRankingOfLevel(int level)
	{
		// There is one key per level, so level 3 uses StarRankingOfLevel3; a level with no saved
		// value has 0 stars.
		return PlayerPrefs.GetInt("StarRankingOfLevel" + level, 0);
	}

	public void setStarRankingOfLevel(int level, int stars)
	{
		PlayerPrefs.SetInt("StarRankingOfLevel" + level, stars);
	}

	public int getAvailableTotalCoin()
	{
		return PlayerPrefs.GetInt("AvailableTotalCoin", 0);
	}

	public void addToAvailableCoin(int howMany)
	{
		// Reads the saved total, then writes the sum back; a negative howMany subtracts coins.
		PlayerPrefs.SetInt("AvailableTotalCoin", getAvailableTotalCoin() + howMany);
	}

	/// <summary>
	/// Adds change to the saved count of game power powerId (1..3).
	/// </summary>
	public void settleGamePower(int powerId, int change)
	{
		// A power that has never been saved starts at 0, so settleGamePower(2, 3) on a fresh save
		// stores 3 under GamePower2.
		PlayerPrefs.SetInt("GamePower" + powerId, PlayerPrefs.GetInt("GamePower" + powerId, 0) + change);
	}
}
