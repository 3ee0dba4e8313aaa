using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; 
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
#if ADS_AVAIL
using UnityEngine.Advertisements;
#endif

public class LevelScore : Level
{

	[Header("Text Fields")]
	public GameObject targetText;
	public Button btnPauseMenu;
	private static int numMoves;
	private static int movesUsed;
	private static bool isExtraMoveActivated;
	private  bool bonusMsgShowing;
	private void Awake()
	{
		initializSomeComponent ();
		numMoves = new ReadLevelData().getLevelMovesOf(DataPreferance.currentLevelNumber);
		numMoves+= DataPreferance.numOfConsecutiveFailure * 4;
	}
	private void Start()
	{
		type = LevelType.SCORE;
		movesUsed = 0;
		bonusMsgShowing = false;
		StaticRemainMoves.showRemainingMoves (numMoves - movesUsed);
		targetText.GetComponent<Text> ().text = targetScore + "";
		//Handle button PAUSE
		btnPauseMenu.onClick.AddListener(delegate{
			SceneManager.LoadScene("ElmevoPauseMenu", LoadSceneMode.Additive);
		});
	}
	public static void setExtraMove(int howMany)
	{
		numMoves = numMoves + howMany;
		StaticRemainMoves.showRemainingMoves (numMoves - movesUsed);
	}
	public override void OnMove()
	{
		base.OnMove ();
		movesUsed++;
		StaticRemainMoves.showRemainingMoves (numMoves - movesUsed);
		showGiftBox (movesUsed);
	}
	public override void OnFillCompleted()
	{
		StartCoroutine (takeWinLoseDecision());
	}
	IEnumerator takeWinLoseDecision()
	{
		yield return new WaitForSeconds(0);
		if (currentScore >= targetScore) {
			if (numMoves - movesUsed > 0) {
				isBonusTime = true;
				if (! bonusMsgShowing) {
					bonusMsgShowing = true;
					//show message..
					showRisingUITextBonusTime("Bonus Time",Vector3.zero,true);
				}
				StartCoroutine(nowMakeAutoMoves());
			}
			else
			{
				GameWin();
			}
		} else if (numMoves - movesUsed == 0) {
			GameLose();
		}
	}
	
}
