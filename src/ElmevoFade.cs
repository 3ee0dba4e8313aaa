using UnityEngine;

/// <summary>
/// Fades the screen: alpha 1 is dark, 0 clear.
/// </summary>
public class ElmevoFade : MonoBehaviour
{
	public static ElmevoFade instance;

	public float fadeTime = 0.5f;
	public float alpha = 0f;
	private int fadeDir = 0;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		alpha = Mathf.Clamp01(alpha + fadeDir * Time.deltaTime / fadeTime);
	}

	/// <summary>
	/// Direction 1 fades to dark, -1 back. Returns how long the fade takes.
	/// </summary>
	public float beginFade(int direction)
	{
		fadeDir = direction;
		return fadeTime;
	}
}
