/*
 * Exposes the most recently awoken instance statically and stores the level type set on it.
 */
using UnityEngine;

public class ScoreAndCoinManager : MonoBehaviour
{
	public static ScoreAndCoinManager instance;

	public Level.LevelType levelType;

	void Awake()
	{
		instance = this;
	}

	public void SetLevelType(Level.LevelType type)
	{
		levelType = type;
	}
}
