using UnityEngine;

/// <summary>
/// The result that the win/lose scene shows.
/// </summary>
public class GameWinLoseManager : MonoBehaviour
{
	public static bool isGameWin;
	public static int numStarAchieved;
}
