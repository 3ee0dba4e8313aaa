/*
 * Tracks a piece's strength as an index into a sprite array, swapping the child sprite and
 * spawning a burst effect each time a valid strength is set.
 */
using UnityEngine;
using System.Collections;

public class PieceStrength : MonoBehaviour
{
	public GameObject exploStrengthBrust;
	
	public Sprite[] strengthSpriteArray;
	
	private int _theStrength;
	private SpriteRenderer mySprite;
	/// <summary>
	/// Assigning the property goes through SetTheStrength, so it also changes the sprite and spawns
	/// the effect.
	/// </summary>
	public int theStrength
	{
		get
		{
			return _theStrength;
		}
		set
		{
			SetTheStrength(value);
		}
	}

	public int strengthSpriteArraySize
	{
		get
		{
			return strengthSpriteArray.Length;
		}
	}

	void Awake ()
	{
		// Needs a child object named piece holding the SpriteRenderer.
		mySprite=transform.Find("piece").GetComponent<SpriteRenderer>();
	}
	
	public void SetTheStrength(int newStrength)
	{
		// Values at or above the array length leave strength and sprite unchanged and only log
		// errors.
		if(newStrength<strengthSpriteArraySize)
		{
			_theStrength=newStrength;
			mySprite.sprite=strengthSpriteArray[newStrength];
			StrengthChangeDirect();
		}
		else
		{
			Debug.LogError("Str-------: "+newStrength+" : "+strengthSpriteArraySize);
			Debug.LogError("Strength array size small---------");
		}
	}
	
	void StrengthChangeDirect()
	{
		if(exploStrengthBrust!=null)
		{
			Instantiate(exploStrengthBrust,transform.position,transform.rotation);
		}
		else
		{
			Debug.LogWarning("Please add prefav: explotion Brust----");
		}
	}
	
	IEnumerator StrengthChangeCoroutine()
	{
		yield return new WaitForSeconds(0.0f);
		ManagerGameSound.instance.playCollectSpecial1();
		
		if(exploStrengthBrust!=null)
		{
			Instantiate(exploStrengthBrust,transform.position,transform.rotation);
		}
		else
		{
			Debug.LogWarning("Please add prefav: explotion Brust----");
		}
	}	
}
