/*
 * References to one level button's number text, lock icon, stars and best-score object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHomeLevels : MonoBehaviour
{
	public Text TextLevelNumber;
	public GameObject LockIcon;
	public GameObject[] StarImage;
	public GameObject TextBestScore;
}
