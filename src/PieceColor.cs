using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PieceColor : MonoBehaviour
{
	public enum ColorType
	{
		RED,
		GREEN,
		BLUE,
		YELLOW,
		PURPLE,
		PINK,
		ANY
	};

	[System.Serializable]
	public struct ColorSprite
	{
		public ColorType color;
		public Sprite sprite;
	};

	/// <summary>
	/// The real colours this piece can take, each with its sprite.
	/// </summary>
	public ColorSprite[] colorSprites;

	private ColorType color;
	private SpriteRenderer sprite;
	private Dictionary<ColorType, Sprite> colorSpriteDict;

	public ColorType Color
	{
		get { return color; }
	}

	public int NumColors
	{
		get { return colorSprites.Length; }
	}

	void Awake()
	{
		sprite = transform.Find("piece").GetComponent<SpriteRenderer>();
		colorSpriteDict = new Dictionary<ColorType, Sprite>();
		for (int i = 0; i < colorSprites.Length; i++)
		{
			if (!colorSpriteDict.ContainsKey(colorSprites[i].color))
			{
				colorSpriteDict.Add(colorSprites[i].color, colorSprites[i].sprite);
			}
		}
	}

	/// <summary>
	/// A colour with no sprite of its own (ANY) keeps the sprite the piece has.
	/// </summary>
	public void SetTheColor(ColorType newColor)
	{
		color = newColor;
		if (colorSpriteDict.ContainsKey(newColor))
		{
			sprite.sprite = colorSpriteDict[newColor];
		}
	}

	/// <summary>
	/// The hint: turns the piece a little, then back.
	/// </summary>
	public void RotateForAttentionByElmevo()
	{
		StartCoroutine(RotateAndBack());
	}

	IEnumerator RotateAndBack()
	{
		transform.rotation = Quaternion.Euler(0, 0, 15);
		yield return new WaitForSeconds(0.2f);
		transform.rotation = Quaternion.identity;
	}
}
