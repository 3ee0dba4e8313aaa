/*
 * Holds one board piece's coordinates, type and owning Grid, and caches its optional components so
 * that other code tests abilities by their presence. Mouse messages are forwarded to the Grid, so
 * Init must run before any of them arrive.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One cell's piece. Its abilities are the components on its object; Unity's mouse messages join it
/// to the board.
/// </summary>
public class PieceGame : MonoBehaviour
{
	public int score;

	private Grid.PieceType type;
	private Grid grid;
	private PieceMovable movableComponent;
	private PieceColor colorComponent;
	private PieceClearable clearableComponent;
	private PieceStrength strengthComponent;

	public int X { get; set; }
	public int Y { get; set; }

	public Grid.PieceType Type
	{
		get { return type; }
	}

	public Grid GridRef
	{
		get { return grid; }
	}

	public PieceMovable MovableComponent
	{
		get { return movableComponent; }
	}

	public PieceColor ColorComponent
	{
		get { return colorComponent; }
	}

	public PieceClearable ClearableComponent
	{
		get { return clearableComponent; }
	}

	public PieceStrength StrengthComponent
	{
		get { return strengthComponent; }
	}

	void Awake()
	{
		// Cached once at Awake: a component added later is not seen by these getters or by the Is
		// checks.
		movableComponent = GetComponent<PieceMovable>();
		colorComponent = GetComponent<PieceColor>();
		clearableComponent = GetComponent<PieceClearable>();
		strengthComponent = GetComponent<PieceStrength>();
	}

	public void Init(int _x, int _y, Grid _grid, Grid.PieceType _type)
	{
		// Type and grid can only be set here, while X and Y stay writable afterwards.
		X = _x;
		Y = _y;
		grid = _grid;
		type = _type;
	}

	void OnMouseDown()
	{
		grid.PressPiece(this);
	}

	void OnMouseEnter()
	{
		grid.EnterPiece(this);
	}

	void OnMouseUp()
	{
		grid.ReleasePiece();
	}

	public bool IsMovable()
	{
		// An ability is just the presence of its component; a piece without PieceMovable cannot
		// move.
		return movableComponent != null;
	}

	public bool IsColored()
	{
		return colorComponent != null;
	}

	public bool IsClearable()
	{
		return clearableComponent != null;
	}

	public bool HasStrength()
	{
		return strengthComponent != null;
	}
}
