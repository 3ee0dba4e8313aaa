/*
 * Ends a timed level once the configured seconds have elapsed, winning if the target score was
 * reached and losing otherwise.
 */
using UnityEngine;

public class LevelTimer : Level
{
	
	public int timeInSeconds;
	private float timer;
	private bool timeOut = false;
	void Start()
	{
		initializSomeComponent ();
		type = LevelType.TIMER;
		ScoreAndCoinManager.instance.SetLevelType(type);
		Debug.Log ("Time: " + timeInSeconds + "second. Target score: " + targetScore);
	}
	void Update()
	{
		if (!timeOut) {
			timer = timer + Time.deltaTime;

			if (timeInSeconds - timer <= 0f) {
				if (currentScore >= targetScore) {
					GameWin ();
				} else {
					GameLose ();
				}
				// Stops further checks so the result is decided once.
				timeOut = true;
			}
		}
	}
}
