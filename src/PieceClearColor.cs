using UnityEngine;

/// <summary>
/// RAINBOW's clear: it also clears every piece of its colour.
/// </summary>
public class PieceClearColor : PieceClearable
{
	public PieceColor.ColorType Color { get; set; }

	public override void Clear()
	{
		base.Clear();
		piece.GridRef.ClearColor(Color);
	}
}
