/*
 * Sets up the settings panel's buttons in Start. First it shows each sound toggle's img_inner
 * image when the matching saved preference is off, then it registers the click handlers. The music
 * and effects handlers keep the DataPreferance setting, the marker image and the live sound state
 * in step. The other handlers toggle an ad debug flag, load the how-to-play scene, open external
 * links chosen by platform, and reset HomeScrollManager.minPanelNum.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameSettingsManager : MonoBehaviour
{
    public Button btnDebugTest;
    public Button btnGameBgMusic, btnGameSFX, btnHowToPlay, btnFbLike, btnMoreGames, btnClose;
    public Text AdsTimeLeft, AdsDetails;


	void Start ()
    {
        if (!DataPreferance.instance.isSFXEnable())
        {
            btnGameSFX.transform.Find("img_inner").GetComponent<Image>().enabled = true;
        }
        else
        {
            btnGameSFX.transform.Find("img_inner").GetComponent<Image>().enabled = false;
        }
        if (!DataPreferance.instance.isBGMusicEnable())
        {
            btnGameBgMusic.transform.Find("img_inner").GetComponent<Image>().enabled = true;
        }
        else
        {
            btnGameBgMusic.transform.Find("img_inner").GetComponent<Image>().enabled = false;
        }

        btnDebugTest.onClick.AddListener(
        () =>
        {
             // Flips a static flag on Ads0Manager; unlike the other handlers, this one plays no
             // click sound.
             Ads0Manager.isAdsDebug = !Ads0Manager.isAdsDebug;
         }
     );

        btnGameBgMusic.onClick.AddListener(
                () =>
                {
                    ManagerGameSound.instance.playButtonClick();
                    // Reads the stored value before changing it, so clicking while music is on
                    // shows the marker, stores false through the bool overload and stops playback.
                    if (DataPreferance.instance.isBGMusicEnable())  
                    {
                        btnGameBgMusic.transform.Find("img_inner").GetComponent<Image>().enabled = true;
                         DataPreferance.instance.isBGMusicEnable(false);
                        ManagerGameSound.instance.playStopBgMusic(false);
                    }
                    else
                    {
                        btnGameBgMusic.transform.Find("img_inner").GetComponent<Image>().enabled = false;
                         DataPreferance.instance.isBGMusicEnable(true);
                        ManagerGameSound.instance.playStopBgMusic(true);
                    }
                }
            );

        btnGameSFX.onClick.AddListener(
                () =>
                {
                    ManagerGameSound.instance.playButtonClick();
                    if (DataPreferance.instance.isSFXEnable())
                    {
                        btnGameSFX.transform.Find("img_inner").GetComponent<Image>().enabled = true;
                        // Sets the static isGameSFXEnable flag as well as the stored preference,
                        // so sound code that reads the flag follows the change at once.
                        ManagerGameSound.isGameSFXEnable = false;
                         DataPreferance.instance.isSFXEnable(false);
                    }
                    else
                    {
                        btnGameSFX.transform.Find("img_inner").GetComponent<Image>().enabled = false;
                        ManagerGameSound.isGameSFXEnable = true;
                         DataPreferance.instance.isSFXEnable(true);
                    }
                }
            );

        btnHowToPlay.onClick.AddListener(
                () =>
                {
                    ManagerGameSound.instance.playButtonClick();
                    // Additive mode keeps this scene loaded underneath the how-to-play scene.
                    SceneManager.LoadScene("SceneHowToPlay", LoadSceneMode.Additive);
                }
            );

        btnFbLike.onClick.AddListener(
                () =>
                {
                    ManagerGameSound.instance.playButtonClick();
                    var fbId = "fb://page/000000000000000";

                    // Fallback for desktop & mobile
                    var fbUrl = "https://facebook.com/sample-studio-page/";
                    // On Android, the installed package list decides between the app link and the
                    // web address, so only one of them is opened.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        if (ElmevoUtilities.checkPackageAppIsPresent("com.facebook.katana"))
                        {
                            Application.OpenURL(fbId);
                        }
                        else
                        {
                            Application.OpenURL(fbUrl);
                        }
                    }
                    else
                    {
                        // On other platforms, the app link is opened first and the web address
                        // follows when the level time measured around that call differs by at most
                        // one second.
                        var openTime = Time.timeSinceLevelLoad;
                        Application.OpenURL(fbId);
                        if (Time.timeSinceLevelLoad - openTime <= 1f) Application.OpenURL(fbUrl);
                    }
                }
            );

        btnMoreGames.onClick.AddListener(
                () =>
                {
                    ManagerGameSound.instance.playButtonClick();
                    string android_url = DataPreferance.dev_android_url;
                    string ios_url = DataPreferance.dev_ios_url;
                    if(Application.platform == RuntimePlatform.Android)
                    {
                        // Android copies its address into the variable used by the single OpenURL
                        // call, so Android opens dev_android_url and every other platform opens
                        // dev_ios_url.
                        ios_url = android_url;
                    }
                    Application.OpenURL(ios_url);
                }
            );

        btnClose.onClick.AddListener(
                () =>
                {
                    ManagerGameSound.instance.playButtonClick();
                    // Only resets HomeScrollManager.minPanelNum to 0; this handler hides or
                    // unloads nothing itself.
                    HomeScrollManager.minPanelNum=0;
                }
            );
    }

    IEnumerator showAdsUpdateInfoForElmevo()
    {
        while (true)
        {
            yield return new WaitForSeconds(5);
        }
    }
}
