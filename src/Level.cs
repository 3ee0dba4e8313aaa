/*
 * Base for match-three level modes: it tracks the score, awards up to three stars against the
 * level's target and shows floating feedback text. Subclasses override the virtual hooks, and
 * initializSomeComponent must run first to reset shared flags and set the thresholds. Cleared
 * pieces add to a pending total that a coroutine counts into the visible score before the stars
 * are checked. A win or a loss waits for board filling to stop, then passes the result to the
 * additive win/lose scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour {

public enum LevelType
{
    TIMER,
    OBSTACLE,
    SCORE
};

public Grid grid;
protected LevelType type;
[Header("UI Fields")]
public Text currentLevelNumText;
public GameObject scoreText;
public Slider mainSlider;

[Header("Prefabs")]
public GameObject risingTextPfav;
public GameObject risingUITextPfav;
public GameObject risingUITextBonusPfav;
public GameObject flyingStar;

[Header("Achieve Stars")]
public GameObject[] stars;

int tempScore;
protected int currentScore;
protected int targetScore;

protected bool isBonusTime=false;

int starIdx;
float star1Target;
float star2Target;
float star3Target;
bool isTarget1Completed, isTarget2Completed, isTarget3Completed;


public LevelType Type
{
    get { return type; }
}

void Start(){   }

/// <summary>
/// As on the home screen, Escape first returns a side panel index to 0, and otherwise opens the
/// pause menu additively.
/// </summary>
void Update(){

		if (Input.GetKeyDown(KeyCode.Escape)){
			if ( (HomeScrollManager.minPanelNum == -1) || (HomeScrollManager.minPanelNum == 1)){
				 HomeScrollManager.minPanelNum = 0;
			}else{
                ManagerGameSound.instance.playSoundObjectMotion();
				SceneManager.LoadScene("ElmevoPauseMenu",LoadSceneMode.Additive);
			}
		}

}



public virtual void initializSomeComponent(){
    isBonusTime = false;

    DataPreferance.isGameOver = false;
	DataPreferance.isFirstGiftOfLevelTaken = false;
	DataPreferance.isSwipePrevented = false;
	DataPreferance.isBoardVibrating = false;
	DataPreferance.isSwipedPieceMovingCompleted = true;
	DataPreferance.isClearPieceEffectsCompleted = true;

    currentLevelNumText.text = DataPreferance.currentLevelNumber.ToString();

    targetScore = new ReadLevelData().getLevelTargetScoreOf(DataPreferance.currentLevelNumber);

    // With a target of 1000 the stars come at 490, 820 and 1200 points. These must be set before
    // ShowScoresAndStars runs, because at their default of 0 a zero score already meets the first
    // two.
    star1Target = targetScore * 0.49f;
    star2Target = targetScore * 0.82f;
    star3Target = targetScore * 1.2f;

    ShowScoresAndStars(currentScore);

    Ads0Manager.instance.ShowBanner();
}



public void ShowScoresAndStars(int score)
{
    // A score that jumps past several thresholds awards each star below it as well.
    if (score >= star1Target){
        starIdx=1;
        if (!isTarget1Completed){
        isTarget1Completed = true;
        GameObject newFlyingStar = Instantiate(flyingStar, new Vector3(1, 0, 0), Quaternion.identity);
        newFlyingStar.GetComponent<FlyingStar>().StartFlying(stars[0].transform.position);
        StartCoroutine(ActivateTheStar(0));
        }
    }
    if (score >= star2Target){
        starIdx=2;
        if (!isTarget2Completed){
        isTarget2Completed = true;
        GameObject newFlyingStar = Instantiate(flyingStar, Vector3.zero, Quaternion.identity);
        newFlyingStar.GetComponent<FlyingStar>().StartFlying(stars[1].transform.position);
        StartCoroutine(ActivateTheStar(1));
        }
    }
    if (score >= star3Target && score > 0){
        starIdx=3;
        if (!isTarget3Completed){
        isTarget3Completed = true;
        GameObject newFlyingStar = Instantiate(flyingStar, new Vector3(-1, 0, 0), Quaternion.identity);
        newFlyingStar.GetComponent<FlyingStar>().StartFlying(stars[2].transform.position);
        StartCoroutine(ActivateTheStar(2));
        }
    }
        // The slider fills toward the third star, so 600 points against a 1200 threshold shows
        // 0.5.
        if (star3Target > 0){
        mainSlider.value = score / star3Target;
        }

}


public IEnumerator ActivateTheStar(int strNum){
// The delay lets the flying star travel before the slot's inner image is shown.
yield return new WaitForSeconds(1.90f);
stars[strNum].transform.Find("inner_image").GetComponent<Image>().enabled = true;
}




public virtual void GameWin(){
    Debug.Log("You win!");
    DataPreferance.isGameOver = true;
    StartCoroutine(WaitForGridFillAndShowGameOver(true));
    // Stores starIdx as the level's ranking and pays 50 coins per star, so three stars give 150.
    DataPreferance.instance.setStarRankingOfLevel(DataPreferance.currentLevelNumber, starIdx);

    int addCoin = starIdx * 50;
    DataPreferance.instance.addToAvailableCoin(addCoin);
}

public virtual void GameLose(){
    Debug.Log("You lose.");
    StartCoroutine(WaitForGridFillAndShowGameOver(false));
    DataPreferance.isGameOver = true;
}

public virtual void OnMove(){ }

public virtual void OnFillCompleted() { }


public virtual void OnPieceCleared(PieceGame piece)
{
        // Pieces cleared during the initial fill add no points, but their rising text still shows.
        if (Grid.isFirstTimeFillCompleted){
		tempScore += piece.score;
		}

// Every clear starts another counting coroutine, and all of them drain the same pending total, so
// the count speeds up while several are running.
StartCoroutine(ShowAddingScore());

		showRisingText(piece.score, piece.transform.position);

}



public void NoMatchAction(){
		showRisingUITextString("No Matches", Vector3.zero, false);
}



public virtual void OnNumOfAutoClearHappened(int howMany)
{
		// Fewer than three automatic clears show nothing.
		if (howMany == 3){
		showRisingUITextString("Good", new Vector3(200.0f,500,0), false);
		}else if(howMany == 4){
		showRisingUITextString("Nice", new Vector3(200.0f,500,0), false);
		}
		if (howMany > 4){
		showRisingUITextString("Exciting", new Vector3(200.0f,500,0), false);
		}
}




/// <summary>
/// During bonus time any open gift scene is unloaded. Otherwise a gift scene is loaded additively
/// on moves 2, 10, 18 and 24, provided none is open.
/// </summary>
protected void showGiftBox(int numOfMovesUsed){
    
    bool isSceneLoaded = (SceneManager.GetSceneByName("SceneGift").name == null) ? false : true;

    if (isBonusTime){
        if (isSceneLoaded){
            SceneManager.UnloadSceneAsync("SceneGift");
        }
    }else{
        if (!isSceneLoaded){
            if (numOfMovesUsed == 2 || numOfMovesUsed == 10 || numOfMovesUsed == 18 || numOfMovesUsed == 24){
                SceneManager.LoadScene("SceneGift",LoadSceneMode.Additive);
            }       
        }

    }
}




/// <summary>
/// Moves one point per 0.05 seconds from tempScore into currentScore, so 40 pending points take
/// about two seconds, then rechecks the stars with the final score.
/// </summary>
IEnumerator ShowAddingScore(){
        while (tempScore > 0){

			tempScore--;
			currentScore++;
			scoreText.GetComponent<Text>().text = currentScore.ToString();

        yield return new WaitForSeconds(0.05f);
        }
        ShowScoresAndStars(currentScore);
}


/// <summary>
/// Waits for any board fill to end before the grid makes its automatic swap.
/// </summary>
protected  IEnumerator nowMakeAutoMoves()
{
	while (DataPreferance.isFilling){ // Wait Until Is In FillBoard Procedure
	yield return 0;
	}
	yield return new WaitForSeconds(0f);
	grid.autoSwapByElmevo();

}


protected virtual IEnumerator WaitForGridFillAndShowGameOver(bool isWin){
        while (DataPreferance.isFilling){ // Wait Until Is In FillBoard Procedure
        yield return 0;
		}


        // The result and the star count are passed on through static fields before the scene
        // loads.
        if (isWin){
            GameWinLoseManager.isGameWin = true;
        }else{
            GameWinLoseManager.isGameWin = false;
        }

        GameWinLoseManager.numStarAchieved = starIdx;
        

        
        SceneManager.LoadScene("SceneWinLose",LoadSceneMode.Additive);

}





public void showRisingText(int points, Vector3 thePosition){

        GameObject RisingText = Instantiate(risingTextPfav, Vector3.zero, Quaternion.identity);
        RisingText.transform.position = thePosition;
        RisingText.transform.name = "RisingT1";
        RisingText.GetComponent<TextMesh>().text = "+" + points;

}

/// <summary>
/// The position is set before parenting, and SetParent keeps local values, so the vector, e.g.
/// (200, 500, 0), becomes an offset within the Canvas. With doNotDestroy set, the prefab's
/// AutoDestroy gets -1.
/// </summary>
public void showRisingUITextString(string textToShow, Vector3 thePosition, bool doNotDestroy){

GameObject Canvas = GameObject.Find("Canvas");
GameObject RisingText = Instantiate(risingUITextPfav);
RisingText.transform.position = thePosition;
if (doNotDestroy){
RisingText.GetComponent<AutoDestroy>().autoDestroyAfter = -1;
}

Text uiText = RisingText.transform.Find("text_inner").GetComponent<Text>();
uiText.transform.localScale = new Vector3(1, 1, 1);
uiText.text = textToShow;


RisingText.transform.SetParent(Canvas.transform,false);
}



/// <summary>
/// Follows the same steps as showRisingUITextString, but with the bonus-time prefab.
/// </summary>
public void showRisingUITextBonusTime(string textToShow, Vector3 thePosition, bool doNotDestroy){

GameObject Canvas = GameObject.Find("Canvas");
GameObject RisingText = Instantiate(risingUITextBonusPfav);
RisingText.transform.position = thePosition;
if (doNotDestroy){
RisingText.GetComponent<AutoDestroy>().autoDestroyAfter = -1;
}

Text uiText = RisingText.transform.Find("text_inner").GetComponent<Text>();
uiText.transform.localScale = new Vector3(1, 1, 1);
uiText.text = textToShow;


RisingText.transform.SetParent(Canvas.transform,false);
}




public void ShowHowToPlay(){

if (DataPreferance.currentLevelNumber == 1){
	SceneManager.LoadScene("SceneHowToPlay",LoadSceneMode.Additive);
}
}



/// <summary>
/// Pops an object in. It starts at half scale and grows by growFactor per second until its x
/// exceeds 1.3 times the original, then holds for 0.1 seconds and shrinks back. Finally it snaps to
/// the original x and y, with z set to 1.
/// </summary>
protected IEnumerator ShowScaleUpAndDownEffect(GameObject theGameObject, float growFactor){
float timer = 0.0F;

float actualX = theGameObject.transform.localScale.x;
float actualY = theGameObject.transform.localScale.y;
theGameObject.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
while (actualX*1.3f > theGameObject.transform.localScale.x)
	{
		timer += Time.deltaTime;
		theGameObject.transform.localScale = theGameObject.transform.localScale + new Vector3(1, 1, 1)  * Time.deltaTime * growFactor;
	yield return null;
	}
yield return new WaitForSeconds(0.1f);

timer = 0.0F;	
while (actualX < theGameObject.transform.localScale.x)
	{
		timer += Time.deltaTime;
        theGameObject.transform.localScale = theGameObject.transform.localScale - new Vector3(1,1,1)  * Time.deltaTime * growFactor;
		yield return null;
	}
theGameObject.transform.localScale = new Vector3(actualX, actualY, 1);

}




}
