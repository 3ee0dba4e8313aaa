/*
 * Shows the tutorial overlay and blocks swipes through DataPreferance.isSwipePrevented while it is
 * open. Close plays the exit animation and unloads the scene half a second later, while Escape
 * unloads it at once. Both paths clear the flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HowToPlayManager : MonoBehaviour {

public Animator animatorPanel;
public Button btnClose;


// Use this for initialization
void Start () {
		DataPreferance.isSwipePrevented = true;
animatorPanel.Play ("TopToCenter");
ManagerGameSound.instance.playSoundObjectMotion();
btnClose.onClick.AddListener(() => {
			 animatorPanel.Play ("AnimCenterToRight");
			ManagerGameSound.instance.playSoundObjectMotion();

			StartCoroutine(WaitAndUnloadScene());
			});	

}

void Update () {

		if (Input.GetKeyDown(KeyCode.Escape)){
		closeHowToPlayScene();
		}


}


IEnumerator WaitAndUnloadScene(){

yield return StartCoroutine(ElmevoUtilities.WaitForRealTime(0.5f));

closeHowToPlayScene();
}

void closeHowToPlayScene(){
			DataPreferance.isSwipePrevented = false;
            SceneManager.UnloadSceneAsync("SceneHowToPlay");
}

}
