/*
 * Runs an obstacle-collection level: it reads the level's move budget and a list of targets, each
 * a piece color or obstacle type with a count, and shows them in display slots. Each cleared piece
 * is matched against every target, lowering matching counts and animating shown counters. After
 * each board fill, the remaining counts and moves decide between bonus time, win or loss. The move
 * counters are static so the static setExtraMove can add moves while the level runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class LevelObstacle : Level
{
	[Header("Text Fields")]
	public Button btnPauseMenu;

	[Header("For Obstacle Level")]
	public GameObject flyingPiece;
	public GameObject[] obs_display;
	public enum ObsCat
	{
		RED,GREEN,BLUE,YELLOW,PURPLE,PINK,OBSTACLE_TOP,OBSTACLE_DOWN,OBSTACLE_AA,OBSTACLE_BB,OBSTACLE_CC,
		OBSTACLE_DD,OBSTACLE_EE,OBSTACLE_FF
	};
	[System.Serializable]
	public struct obsCateg
	{
		public ObsCat obsCategory;
		public Sprite sprite;
	};
	/// <summary>
	/// Awake turns this into obsSpriteDict keyed by enum name, keeping the first sprite when a
	/// category repeats.
	/// </summary>
	public obsCateg[] obsSpriteArray;
	private string[] normal_piece_color_array = { "RED", "GREEN", "BLUE", "YELLOW", "PURPLE", "PINK" };
	private string[] temp_obs_array;
	private Dictionary<string,Sprite> obsSpriteDict;
	private List<finalObs> ostacleToPickList = new List<finalObs>();
	private int totalObstaclesLeft;
	/// <summary>
	/// One target: Type is "NORMAL" for colored pieces or the obstacle type name, Color the color
	/// or that same type name, HowMany the count still to collect.
	/// </summary>
	private struct finalObs
	{
		string _type;
		string _color;
		int _howMany;
		public finalObs(string type,string color, int quantity)
		{
			_type=type;
			_color=color;
			_howMany=quantity;
		}
		public string Type{ get{ return _type; }}
		public string Color{ get{ return _color; }}
		public int HowMany{ get{ return _howMany; } set{ _howMany=value;} }
	}
	bool bonusMsgShowing=false;
	private static int numMoves;
	private  static int movesUsed;
	private void Awake()
	{
		initializSomeComponent ();
		//make dictionary of ObsCat to sprite quickly............
		obsSpriteDict = new Dictionary<string,Sprite> ();
		for (int i = 0; i < obsSpriteArray.Length; i++) {
			if(!obsSpriteDict.ContainsKey(obsSpriteArray[i].obsCategory.ToString().Trim()))
			{
				obsSpriteDict.Add (obsSpriteArray [i].obsCategory.ToString().Trim(), obsSpriteArray [i].sprite);
			}
		}
		//-------------ends here...........

		//get Obstacle level move data......
		ReadLevelData query = new ReadLevelData ();
		numMoves = query.getLevelMovesOf (DataPreferance.currentLevelNumber);
		// Each consecutive failure grants four extra moves, e.g. 20 base moves after 2 failures
		// gives 28.
		numMoves+= DataPreferance.numOfConsecutiveFailure *4;
		string obsTargetList = query.getLevelTargetObstacleOf (DataPreferance.currentLevelNumber);
		//separate obstacles and numbers with | string
		temp_obs_array = obsTargetList.Split( '|' );
	}
	private void Start()
	{
		type = LevelType.OBSTACLE;
		movesUsed = 0;
		bonusMsgShowing = false;
		StaticRemainMoves.showRemainingMoves (numMoves - movesUsed);
		//i.e. RED.5 is split into colorName="RED", numObj = 5
		for (int i = 0; i < temp_obs_array.Length; i++) {
			string typeName;
			string colorName;
			int numObj=0;
			// Contains makes this a substring test, so any first part that includes a color name
			// is a normal color target. "RED.5" gives type NORMAL, color RED, count 5; an
			// unparsable count stays 0.
			if(normal_piece_color_array.Any(temp_obs_array[i].Split('.')[0].Contains))
			{
				typeName="NORMAL";
				colorName=temp_obs_array[i].Split('.')[0].Trim();
				int.TryParse(temp_obs_array[i].Split('.')[1], out numObj);
			}
			else
			{
				typeName=temp_obs_array[i].Split('.')[0].Trim();
				colorName=temp_obs_array[i].Split('.')[0].Trim();
				int.TryParse(temp_obs_array[i].Split('.')[1], out numObj);
				// A count of -1 means every piece of that type on the board at start, e.g.
				// "OBSTACLE_TOP.-1" with 7 such pieces gives 7.
				if(numObj==-1)
					numObj = grid.GetPiecesOfTypeByString(typeName).Count;
			}
			ostacleToPickList.Add (new finalObs (typeName, colorName, numObj));
		}

		//Update UI num obstacle:
		for (int i = 0; i < ostacleToPickList.Count; i++) {
			if(i<obs_display.Length)
			{
				obs_display[i].SetActive(true);
				// Obstacle targets keep their type name in Color, so both kinds look up sprites by
				// enum name; an unmatched slot is shown with its default image and text.
				if(obsSpriteDict.ContainsKey(ostacleToPickList[i].Color))
				{
					obs_display [i].GetComponent<Image> ().sprite = obsSpriteDict [ostacleToPickList[i].Color];
					obs_display [i].transform.Find("num_text").GetComponent<Text>().text = ostacleToPickList[i].HowMany+ "";
				}
			}
		}
		//Handle button PAUSE
		btnPauseMenu.onClick.AddListener(delegate{
			ManagerGameSound.instance.playButtonClick();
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
		movesUsed++;
		StaticRemainMoves.showRemainingMoves (numMoves - movesUsed);
		showGiftBox (movesUsed);
	}
	public override void OnFillCompleted()
	{
		StartCoroutine (takeWinLoseDecision());
	}
	public override void  OnPieceCleared(PieceGame piece)
	{
		base.OnPieceCleared (piece);
		// A single cleared piece can lower more than one target if several match it.
		checkObstacleNeedToCollect (piece);
	}
	void checkObstacleNeedToCollect(PieceGame piece)
	{
		for (int i = 0; i < ostacleToPickList.Count; i++) {
			// Targets beyond the display slots are counted down unseen.
			Text numOfElem = i<obs_display.Length ? obs_display [i].transform.Find("num_text").GetComponent<Text>() : null;	
			bool flag =false;
			// Normal pieces match by color; the two obstacle types named here match on any clear;
			// other types count only once their strength is zero. Counts never drop below zero.
			if(piece.Type.ToString()=="NORMAL")
			{
				if(piece.IsColored())
				{
					if(piece.ColorComponent.Color.ToString()==ostacleToPickList[i].Color)
					{
						flag=true;
						// The list indexer returns a copy of the struct, so the change only takes
						// effect once stored back at the same index.
						finalObs temp=ostacleToPickList[i];
						if(temp.HowMany>0)
							--temp.HowMany;
						ostacleToPickList[i]=temp;
					}
				}
			}
			else if(piece.Type.ToString()=="OBSTACLE_TOP" )
			{
				if(piece.Type.ToString()==ostacleToPickList[i].Type)
				{
					flag=true;
					finalObs temp=ostacleToPickList[i];
					if(temp.HowMany>0)
						--temp.HowMany;
					ostacleToPickList[i]=temp;
				}
			}
			else if(piece.Type.ToString()=="OBSTACLE_DOWN" )
			{
				if(piece.Type.ToString()==ostacleToPickList[i].Type)
				{
					flag=true;
					finalObs temp=ostacleToPickList[i];
					if(temp.HowMany>0)
						--temp.HowMany;
					ostacleToPickList[i]=temp;
				}
			}
			//Check For Obstacle with strength component zero
			else if(piece.HasStrength() && piece.StrengthComponent.theStrength == 0)
			{
				if(piece.Type.ToString()==ostacleToPickList[i].Type)
				{
					flag=true;
					finalObs temp=ostacleToPickList[i];
					if(temp.HowMany>0)
						--temp.HowMany;
					ostacleToPickList[i]=temp;
				}
			}//ends here...
			// A finished target shows 0 at once without animation; otherwise only a matching clear
			// starts the animated update.
			if(numOfElem!=null && ostacleToPickList[i].HowMany<=0)
			{
				numOfElem.text = "0";
			}
			else if(numOfElem!=null && flag)
			{
				StartCoroutine(UpdateTargetObstacleScore(piece,obs_display[i],numOfElem,i));
			}
			
		}
	}

	/// <summary>
	/// Flies the target's sprite from the cleared piece to its slot, then after 1.5 seconds, just
	/// past the 1.3-second flight, punches the slot and writes the count as it stands then,
	/// including clears made during the wait.
	/// </summary>
	IEnumerator UpdateTargetObstacleScore(PieceGame piece, GameObject displayObject, Text numOfElem, int obsId)
	{
		if (flyingPiece != null) {
			var obj = Instantiate (flyingPiece, piece.transform.position, this.transform.rotation);
			obj.GetComponent<SpriteRenderer>().sprite=obsSpriteDict[ostacleToPickList[obsId].Color];
			obj.GetComponent<FlyingPie>().StartFlying(displayObject.transform.position,1.3f);
		} else {
			Debug.LogWarning("Please add prefav: explotion Brust----");
		}
		yield return new WaitForSeconds(1.5f);
		iTween.PunchScale(displayObject,iTween.Hash("x",1.2f,"y",1.2, "delay", 0.01f,"time", 1.2f));
		numOfElem.text = ostacleToPickList [obsId].HowMany + "";
	}
	/// <summary>
	/// Only positive counts are summed, e.g. targets 0, 2 and 3 leave 5.
	/// </summary>
	IEnumerator takeWinLoseDecision()
	{
		yield return new WaitForSeconds(0);
		totalObstaclesLeft = 0;

		for (int i = 0; i < ostacleToPickList.Count; i++) {
			if(ostacleToPickList[i].HowMany>0)
			{
				totalObstaclesLeft+= ostacleToPickList[i].HowMany;
			}
		}
		if (totalObstaclesLeft == 0) {
			// Targets done with moves to spare starts bonus time and automatic moves, with the
			// message shown once per level; with none left the level is won.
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
		} else if (numMoves - movesUsed == 0 && totalObstaclesLeft > 0) {
			GameLose();
		}
	}
}
