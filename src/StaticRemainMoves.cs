using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the level's moves Text.
/// </summary>
public class StaticRemainMoves : MonoBehaviour
{
	public static void showRemainingMoves(int howMany)
	{
		FindObjectOfType<StaticRemainMoves>().GetComponent<Text>().text = howMany.ToString();
	}
}
