/*
 * Wires menu buttons to scene loads: btnPlay opens Home_1, btnMoreGames opens Level-2, and
 * btnFbLike opens Level-3.
 */
using UnityEngine;
using UnityEngine.UI; 
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
	public Button btnPlay;
	public Button btnMoreGames;
	public Button btnFbLike;
	public Button btnGameSFX;
	public Image imgSFXoff;
	void Start ()
	{
		btnPlay.onClick.AddListener(delegate{
			SceneManager.LoadScene("Home_1");
		});
		btnMoreGames.onClick.AddListener(delegate
		{
			SceneManager.LoadScene("Level-2");
		});
		btnFbLike.onClick.AddListener(delegate{
			SceneManager.LoadScene("Level-3");
		});
	}
}
