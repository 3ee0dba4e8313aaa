using UnityEngine;
using System.Collections;

public class PieceClearable : MonoBehaviour
{
	public float clearTime = 0.25f;

	private bool isBeingCleared = false;
	protected PieceGame piece;

	public bool IsBeingCleared
	{
		get { return isBeingCleared; }
	}

	void Awake()
	{
		piece = GetComponent<PieceGame>();
	}

	/// <summary>
	/// Counts the piece for the level, clears what a special piece names, then plays the clear effect
	/// and destroys the piece. It is marked first, so the Grid helpers skip it.
	/// </summary>
	public virtual void Clear()
	{
		isBeingCleared = true;
		piece.GridRef.level.OnPieceCleared(piece);

		if (piece.Type == Grid.PieceType.ROW_CLEAR || piece.Type == Grid.PieceType.COLUMN_AND_ROW)
		{
			piece.GridRef.ClearRow(piece.Y);
		}
		if (piece.Type == Grid.PieceType.COLUMN_CLEAR || piece.Type == Grid.PieceType.COLUMN_AND_ROW)
		{
			piece.GridRef.ClearColumn(piece.X);
		}
		if (piece.Type == Grid.PieceType.SURROUND)
		{
			piece.GridRef.ClearSurround(piece.X, piece.Y);
		}
		if (piece.Type == Grid.PieceType.SURROUND_PLUS)
		{
			piece.GridRef.ClearSurroundPlus(piece.X, piece.Y);
		}

		StartCoroutine(ClearCoroutine());
	}

	/// <summary>
	/// No score and no effect.
	/// </summary>
	public void ForcedClear()
	{
		isBeingCleared = true;
		Destroy(gameObject);
	}

	public void OnSpecialBorn(bool isGift)
	{
		ManagerGameSound.instance.playSpecialPiceBorn();
	}

	/// <summary>
	/// The board waits for isClearPieceEffectsCompleted before it falls again.
	/// </summary>
	IEnumerator ClearCoroutine()
	{
		DataPreferance.isClearPieceEffectsCompleted = false;
		for (float t = 0; t < clearTime; t += Time.deltaTime)
		{
			transform.localScale = new Vector3(1, 1, 1) * (1 - t / clearTime);
			yield return null;
		}
		DataPreferance.isClearPieceEffectsCompleted = true;
		Destroy(gameObject);
	}
}
