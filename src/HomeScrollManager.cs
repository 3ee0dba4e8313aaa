/*
 * Builds the level selection grid and slides between side-by-side panels. Start creates one button
 * per level, unlocks those within the saved progress and wires each one to load its level, then
 * sizes the grid and scrolls it to the newest level. The static minPanelNum is the shared panel
 * index: other scripts and EndDrag change it, and FixedUpdate eases the panel strip toward it
 * while no drag is in progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class HomeScrollManager : MonoBehaviour {

public RectTransform scrollPanel;
public static bool hasSettingsPage = true;
public RectTransform center;

public RectTransform[] btnHolderPanelArray;

[Header("Button Releted")]
public RectTransform btnContainerPanel;
public GameObject SinLevelButton;
public Material matUnlockedShade;


int alreadyUnlockedTotalLevel;

int numOfLevelSeeByUser = 100;
int numOfTotalLevel;

float[] distanceFromCenterArray;
int distanceBetweenPanel;

public static int minPanelNum;

private float userDraggingSpeed;
private bool  isDragging;

// Use this for initialization
void Start () {

Time.timeScale = 1;

DataPreferance.isGameOver = false;
DataPreferance.numOfConsecutiveFailure = 0;
ManagerGameSound.instance.playStopBgMusic(true);

alreadyUnlockedTotalLevel = DataPreferance.instance.getTillUnlockedTotalLevel();
if (alreadyUnlockedTotalLevel < 1){
    DataPreferance.instance.setTillUnlockedTotalLevel(1);
    alreadyUnlockedTotalLevel = 1;
}


// Levels come in blocks of 100, always one block beyond the unlocked count: 99 unlocked gives 100
// buttons, while 100 or 150 unlocked give 200.
int addLevel = (alreadyUnlockedTotalLevel/numOfLevelSeeByUser);
numOfTotalLevel = (addLevel+1) * numOfLevelSeeByUser;




for (int i = 0; i < numOfTotalLevel; i = i + 1){
GameObject theButton = Instantiate(SinLevelButton);
ButtonHomeLevels buttonHomeLevels = theButton.GetComponent<ButtonHomeLevels>();

buttonHomeLevels.GetComponent<Image>().material = null;
buttonHomeLevels.TextLevelNumber.text = (i+1) + string.Empty;


                if (i < alreadyUnlockedTotalLevel){
                    buttonHomeLevels.LockIcon.SetActive(false);
                    int actuallStarRankings = DataPreferance.instance.getStarRankingOfLevel(i + 1);
                    for (int j1=0; j1<3; j1++){                        
                        if ( (j1+1) <= actuallStarRankings){
                            buttonHomeLevels.StarImage[j1].transform.Find("img_inner").GetComponent<Image>().enabled = true;
                        }else{
                            buttonHomeLevels.StarImage[j1].transform.Find("img_inner").GetComponent<Image>().enabled = false;
                        }
                    }
                    // The copy is needed because the lambda would otherwise capture the shared
                    // loop variable, and every button would see its final value.
                    int capturedNumber=i;
                    theButton.GetComponent<Button>().onClick.AddListener(()=>{ 
                    ManagerGameSound.instance.playButtonClick();
                    DataPreferance.currentLevelNumber = capturedNumber+1;
                    StartCoroutine(goToLevel());              

                    });


                }else{
                    buttonHomeLevels.TextBestScore.SetActive(false);
                    buttonHomeLevels.GetComponent<Image>().material = matUnlockedShade;
                }


                if (i == alreadyUnlockedTotalLevel){
                    buttonHomeLevels.LockIcon.SetActive(true);
                }

theButton.transform.SetParent(btnContainerPanel, false);
}

CalcuteButtonContainerHeight(numOfTotalLevel);
StartCoroutine(ScrollRepositionTo(numOfTotalLevel, alreadyUnlockedTotalLevel));


distanceFromCenterArray = new float[btnHolderPanelArray.Length];


// This assumes at least two evenly spaced panels, because the gap between the first two is the
// step used for every panel offset.
distanceBetweenPanel = (int)Mathf.Abs(btnHolderPanelArray[1].anchoredPosition.x - btnHolderPanelArray[0].anchoredPosition.x);

}



void FixedUpdate () {
	if (!isDragging){
        // The target x is minus the index times the gap, so index -1 sits one gap to the right, 0
        // at the origin and 1 one gap to the left. Each call closes a Time.deltaTime*12 share of
        // the remaining distance.
        LerpToBtn(-minPanelNum * distanceBetweenPanel);
	}
}


/// <summary>
/// Waits for the fade it starts to finish, then maps the level type to a scene: "score" goes to
/// LevelByScore and "elemt" to LevelByObstacle.
/// </summary>
IEnumerator goToLevel(){
string nextSceneName  = string.Empty;
    string levelName = new ReadLevelData().getLevelTypeOf(DataPreferance.currentLevelNumber);


    yield return new WaitForSeconds(ElmevoFade.instance.beginFade(1));



if (levelName == "score"){
nextSceneName = "LevelByScore";
}else if (levelName == "elemt"){
nextSceneName = "LevelByObstacle";
}
SceneManager.LoadSceneAsync(nextSceneName);

}







IEnumerator ScrollRepositionTo(int totalElement, int toElement){
// Waiting until the end of the frame lets the layout apply the new container height first.
yield return new WaitForEndOfFrame();
// The value is 1 at the top, so level 37 of 100 gives 1 - 0.37 = 0.63.
float posPercentage = 1.0f - (toElement * 1.0f / totalElement * 1.0f);
btnHolderPanelArray[1].GetComponent<ScrollRectEx>().verticalNormalizedPosition = posPercentage;
}






/// <summary>
/// The height covers whole rows of cells and spacing, plus one cell height for a partial row and
/// one cell of padding. For example, 100 items in 4 columns with 200 px cells and 20 px spacing
/// make 25 rows, so the height is 25*200 + 25*20 + 200 = 5700.
/// </summary>
void CalcuteButtonContainerHeight(int numOfElement){
RectTransform rectTransform = btnContainerPanel.GetComponent<RectTransform>();

float cellHeight = rectTransform.GetComponent<GridLayoutGroup>().cellSize.y;
float verticalSpacing = rectTransform.GetComponent<GridLayoutGroup>().spacing.y;
int constraintCount = rectTransform.GetComponent<GridLayoutGroup>().constraintCount;

int numOfrows=numOfElement/constraintCount;
int oneMoreRow=0;
if (numOfElement%constraintCount != 0){
    oneMoreRow=1;
}

int itemPadding = (int)cellHeight;

float containerHeight = (numOfrows*cellHeight) + (oneMoreRow * cellHeight) + (numOfrows * verticalSpacing) + itemPadding;

Vector2 containerSize = rectTransform.sizeDelta;
containerSize = new Vector2(containerSize.x,containerHeight);
rectTransform.sizeDelta=containerSize;

}


public void LerpToBtn(int position){
float newX = Mathf.Lerp(scrollPanel.anchoredPosition.x,position, Time.deltaTime *12f);
Vector2 newPosition = new Vector2(newX, scrollPanel.anchoredPosition.y);
scrollPanel.anchoredPosition = newPosition;
}


public void StartDrag(){
	isDragging = true;
	// Only the negated horizontal mouse delta at the start of the drag is kept, and EndDrag reads
	// it as the swipe direction.
	userDraggingSpeed = -Input.GetAxis("Mouse X");
}

public void EndDrag(){
	isDragging = false;

	// Beyond the 0.25 dead zone the index moves by one step. It is clamped at the last panel on
	// the right and at 0 on the left, or at -1 when the settings page exists.
	if (userDraggingSpeed > 0.25f){ // Means Swipped To Right
		if (minPanelNum < btnHolderPanelArray.Length - 1){
		minPanelNum++;
		}
	}else if (userDraggingSpeed < -0.25f){// Means Swipped to Left
        if (!hasSettingsPage){
            if (minPanelNum > 0){
                minPanelNum--;
            }
        }else{
            if (minPanelNum > -1){
                minPanelNum--;
            }
        }
	}else{
		// A slow drag snaps to the panel nearest the center marker in world x. With the settings
		// page on, leaving index -1 this way goes to 0.
		for (int i = 0; i < btnHolderPanelArray.Length; i++){			
		distanceFromCenterArray [i] = Mathf.Abs(center.transform.position.x - btnHolderPanelArray[i].transform.position.x );
		}
		float minDistance = Mathf.Min (distanceFromCenterArray);

		for (int i = 0; i < btnHolderPanelArray.Length; i++){
			if (minDistance == distanceFromCenterArray[i]){
				if (!hasSettingsPage){
				    minPanelNum = i;
				}else{
			        if (minPanelNum == -1){
				        minPanelNum = 0;
			        }else{
					    minPanelNum = i;
			        }
				}

			}
		}

	}

}




}
