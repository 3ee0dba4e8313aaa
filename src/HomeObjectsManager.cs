/*
 * Drives the home screen's buttons and coin label. Play and Settings only set
 * HomeScrollManager.minPanelNum to 1 and -1, and that manager slides the panels to match, while a
 * looping coroutine keeps the coin total current. Escape returns from a side panel to the middle
 * one, or opens the dialog scene from the middle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class HomeObjectsManager : MonoBehaviour {

public Text homeTotalCoin;
public Button btnPlay, btnGoSettings, btnBuyCoin;

public GameObject homeImgUmbrella1, homeImgUmbrella2, homeImgShadow1, homeImgShadow2, homeParticlePower;


void Awake(){ }


// Use this for initialization
void Start () {
StartCoroutine(updateScoreText());

	btnPlay.onClick.AddListener(() =>
	{
		ManagerGameSound.instance.playButtonClick();

		HomeScrollManager.minPanelNum = 1;
	});
btnGoSettings.onClick.AddListener(() => {
		ManagerGameSound.instance.playButtonClick();

		HomeScrollManager.minPanelNum = -1;
});	

// The coin purchase button works only on iOS players and is hidden everywhere else.
if(Application.platform == RuntimePlatform.IPhonePlayer){
 btnBuyCoin.onClick.AddListener(() =>
{
		ManagerGameSound.instance.playButtonClick();

		SceneManager.LoadScene("SceneIAP", LoadSceneMode.Additive);
	});
}else{
    btnBuyCoin.gameObject.SetActive (false);
}

}

IEnumerator updateScoreText(){

// Runs for the object's lifetime and refreshes the label every half second, so coins earned
// elsewhere appear without an event.
while (true){
homeTotalCoin.text = DataPreferance.instance.getAvailableTotalCoin() + string.Empty;
yield return StartCoroutine(ElmevoUtilities.WaitForRealTime(0.5f));
}
}



void Update () {

if (Input.GetKeyDown(KeyCode.Escape)){
    if ( (HomeScrollManager.minPanelNum == -1) || (HomeScrollManager.minPanelNum == 1)){
        HomeScrollManager.minPanelNum = 0;
    }else{
	ElmevoDialogManager.desideCode = 1;
	SceneManager.LoadScene("ElmevoDialogScene",LoadSceneMode.Additive);
    }
}
}


void FixedUpdate () {
}


public void ReloadMyLevel ()
{
    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
}



}
