using UnityEngine;

/// <summary>
/// Which question the dialog scene asks.
/// </summary>
public class ElmevoDialogManager : MonoBehaviour
{
	public static int desideCode;
}
