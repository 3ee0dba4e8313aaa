/*
 * Builds and runs a match-three board. Awake reads the level's piece and background matrices,
 * spawns a PieceGame for every cell into pieces2DArray plus a separate obstDown2DArray layer, lays
 * out background tiles and starts the Fill coroutine. Touch input flows through PressPiece,
 * EnterPiece and ReleasePiece into SwapPieces, which keeps a swap only when it makes a match or
 * involves a special piece. Fill then drops pieces into EMPTY cells, feeds new NORMAL pieces in at
 * row 0 and repeats ClearAllValidMatches until nothing more clears. All clearing, including row,
 * column, surround and color clears, goes through ClearPiece, and static flags on DataPreferance
 * such as isFilling and isGameOver hold input back while the board settles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// ***************************** README: ************************************************************
/// Don't Instantiate any piece(Either Normal or Special) by yourself (e.g: SpawnNewPiece, etc); Please
/// call one of the helper functions
///
/// -> Helper Functions:
///   1) SpawnPieceAtRandomPosition(<Special Piece Type>);
///   2) ClearRow(<row>);
///   3) ClearColumn(<column>);
///   4) ClearSurround( <x>, <y>);
///   5) ClearColor(<color>);
///
/// That Helper functions use default logic to effectively clear the piece.
///
/// There is only 1 additional call to those functions you need:
///   -> ForceClearPiece(<x>, <y>) -> Clear the piece without doing anything.
///     Please call this function only if you do additional thing at above location (such as
///     generate bonus point HUD at above location) 
/// ************************************************************************************************
/// </summary>
public class Grid : MonoBehaviour {

	/// <summary>
	/// Static, so it is shared by every Grid and outlives a scene; Start resets it to false and
	/// Fill sets it true once a finished board has a possible move. While it is false, ClearPiece
	/// neither damages neighbouring obstacles nor turns OBSTACLE_TOP into NORMAL.
	/// </summary>
	public static bool isFirstTimeFillCompleted = false;
	
	/// <summary>
	/// The order matters: ClearAllValidMatches draws Random.Range((int)ROW_CLEAR,
	/// (int)COLUMN_AND_ROW), which relies on ROW_CLEAR and COLUMN_CLEAR being adjacent and directly
	/// followed by COLUMN_AND_ROW. COUNT serves there as the "no special piece" marker.
	/// </summary>
	public enum PieceType
	{
		/// <summary>
		/// Fills every cell that holds no real piece; FillStepByStep destroys EMPTY pieces as
		/// pieces fall into their cells.
		/// </summary>
		EMPTY,
		/// <summary>
		/// Spawned for "00" cells of the level matrix.
		/// </summary>
		GAP,
		NORMAL,         
		ROW_CLEAR,      	
		COLUMN_CLEAR,   	
		COLUMN_AND_ROW,
		SURROUND,
		SURROUND_PLUS,
		RAINBOW,
		COUNT,
		OBSTACLE_TOP,
		OBSTACLE_DOWN,
		/// <summary>
		/// AA through FF are the only types that isThisPieceObstacle reports as obstacles.
		/// </summary>
		OBSTACLE_AA,
		OBSTACLE_BB,
		OBSTACLE_CC,
		OBSTACLE_DD,
		OBSTACLE_EE,
		OBSTACLE_FF,
	};

	/// <summary>
	/// Inspector entry; Awake copies these into piecePrefabDict, and when a type is listed twice
	/// the first entry wins.
	/// </summary>
	[System.Serializable]
	public struct PiecePrefab
	{
		public PieceType type;
		public GameObject prefab;
	};

	[System.Serializable]
	public struct PiecePosition
	{
		public PieceType type;
		public int x;
		public int y;
	};
	
	/// <summary>
	/// Overwritten in Awake from the piece matrix: xDim is its first dimension (columns) and yDim
	/// its second (rows). Row 0 is drawn highest, because GetWorldPosition subtracts y.
	/// </summary>
	public int xDim;
	public int yDim;

	/// <summary>
	/// Receives move, hint, auto-clear count, no-move and fill-completed callbacks from this board.
	/// </summary>
	public Level level;
	public GameObject backgroundPrefab1;
	public GameObject backgroundPrefab2;

	[Header("Background Edges")]
	public GameObject bgBothSide;
	public GameObject bgCorner;
	public GameObject bgEdge;
	public GameObject bgExtrude;

	/// <summary>
	/// Indexed with powerPieceId - 1, so the power id must be 1 to 3.
	/// </summary>
	private PieceType[] powerPieceType = new PieceType[] { PieceType.SURROUND, PieceType.SURROUND_PLUS, PieceType.RAINBOW };
	
	[Header ("All Pieces")]
	public PiecePrefab[] piecePrefabArray;

	/// <summary>
	/// Every spawn looks up its prefab here, so a type with no entry in piecePrefabArray throws
	/// KeyNotFoundException when spawned.
	/// </summary>
	private Dictionary <PieceType, GameObject> piecePrefabDict;

	[Header("Initial Pieces Position")]
	public PiecePosition[] initialPieces;
	
	/// <summary>
	/// Trimmed string codes per cell, indexed [x, y] like the piece arrays; pieceMatrix decides the
	/// pieces and backgroundMatrix the tiles.
	/// </summary>
	private string[,] pieceMatrix;
	private string[,] backgroundMatrix;
	/// <summary>
	/// After Awake no cell is null, because cleared or moved cells are refilled with EMPTY pieces;
	/// that is why loops over the board index it without null checks.
	/// </summary>
	private PieceGame[,] pieces2DArray; // 100% full array
	/// <summary>
	/// Only cells whose code starts with "K" get an entry here; all other cells stay null, which
	/// ClearOnlyObstacleDownPiece checks for.
	/// </summary>
	private PieceGame[,] obstDown2DArray;
	
	/// <summary>
	/// Seconds waited between fill steps; moveTime is the duration passed to every Move animation.
	/// </summary>
	private float fillTime = .07f;
	private float moveTime = .15f;
	/// <summary>
	/// Toggled after each fill step so FillStepByStep alternates its column scan direction and
	/// mirrors which diagonal it tries first.
	/// </summary>
	private bool inverse;

	/// <summary>
	/// Set by PressPiece and EnterPiece. ClearAllValidMatches reads both to choose ROW_CLEAR or
	/// COLUMN_CLEAR and where a special piece is born, and an accepted swap sets both back to null.
	/// </summary>
	private PieceGame pressedPiece; // Selected piece
	private PieceGame enteredPiece; // Other piece

	/// <summary>
	/// The hint pair chosen at the end of Fill; showMatchingSuggestion animates it and
	/// autoSwapByElmevo plays it as a move.
	/// </summary>
	private PieceGame matchingPiece1;
	private PieceGame matchingPiece2;

	/// <summary>
	/// Grows every frame in Update and is reset at the start of each Fill; showMatchingSuggestion
	/// keeps animating only while it is above 5 seconds.
	/// </summary>
	private float timeElapsed;

	/// <summary>
	/// Counts rejected swaps since the last accepted one; it is reset to 0 when a swap is accepted.
	/// </summary>
	private int consutiveWrongSwipe = 0;
	/// <summary>
	/// True for the length of WrongSwapAnim; SwapPieces ignores new swaps while it is set.
	/// </summary>
	private bool isWrongSwapRunning = false;

	/// <summary>
	/// Static flag armed by activateGamePower and consumed by generateGamePowerPieceAt when a
	/// suitable piece is pressed.
	/// </summary>
	public static bool isGeneratePower = false;
	private int powerPieceId;

	/// <summary>
	/// The prefab dictionary has to exist before any spawn. Special cells are spawned first, then
	/// every cell still null gets an EMPTY piece, then background tiles are laid, and last Fill is
	/// started to fill the EMPTY cells.
	/// </summary>
	void Awake()
	{

		// Detecting Colors
		pieceMatrix = new ReadLevelData ().LoadMatrixOfLevel (DataPreferance.currentLevelNumber, false);
		// The same level is read twice, with false for pieces and true for the background; only
		// the piece matrix sets xDim and yDim, and the background loop uses its own bounds.
		backgroundMatrix = new ReadLevelData ().LoadMatrixOfLevel (DataPreferance.currentLevelNumber, true);

		// GetLength(0) is the x (column) count and GetLength(1) the y (row) count.
		xDim = pieceMatrix.GetLength (0);
		yDim = pieceMatrix.GetLength (1);		

		// Let's go and form the grid.
        pieces2DArray = new PieceGame[xDim, yDim];
		obstDown2DArray = new PieceGame[xDim, yDim];
        
        piecePrefabDict = new Dictionary<PieceType, GameObject>();

        for (int i=0; i<piecePrefabArray.Length; i++)
        {
            if (!piecePrefabDict.ContainsKey(piecePrefabArray[i].type))
            {
                piecePrefabDict.Add(piecePrefabArray[i].type, piecePrefabArray[i].prefab);
            }
        }

		// Cell codes: "00" is a GAP, a leading "T" an OBSTACLE_TOP, "K" an obstacle in the lower
		// layer, and "A" to "F" the AA to FF obstacles; any other code is left for the EMPTY pass
		// below.
		for (int i=0; i<xDim; i++)
        {
            for (int j=0; j<yDim; j++)
            {
				string pieceName = string.Empty;
				if (pieceMatrix[i,j] != null) 
				{
					pieceName = pieceMatrix [i, j].Trim();
				} 
				else 
				{
					Debug.LogError ("Piece letter is null at :(" + i + "," + j + ")");
				}


				// The first character of "00" is '0', so none of the letter checks below match it
				// as well.
				if (pieceName.Equals("00")) {
					SpawnNewPiece (i, j, PieceType.GAP, false);
				}
				// Gets a random color from 0 to NumColors - 1, since the int form of Random.Range
				// excludes its maximum. ClearPiece later keeps this color when it turns the piece
				// into NORMAL.
				if (pieceName [0].ToString ().Equals ("T")) {
					PieceGame thePieceTop = SpawnNewPiece (i, j, PieceType.OBSTACLE_TOP, false);
					thePieceTop.ColorComponent.SetTheColor((PieceColor.ColorType)UnityEngine.Random.Range (0, thePieceTop.ColorComponent.NumColors));
				}

				PieceGame thePiece = null;
				// A "K" piece goes into obstDown2DArray only, leaving pieces2DArray[i, j] null, so
				// the EMPTY pass below puts an EMPTY piece over it in the main layer.
				if (pieceName [0].ToString ().Equals ("K")) {
					thePiece = SpawnObstacleDownPiece (i, j, PieceType.OBSTACLE_DOWN);
				} else if (pieceName [0].ToString ().Equals ("A")) {
					thePiece = SpawnNewPiece (i, j, PieceType.OBSTACLE_AA, false);
				} else if (pieceName [0].ToString ().Equals ("B")) {
					thePiece = SpawnNewPiece (i, j, PieceType.OBSTACLE_BB, false);
				} else if (pieceName [0].ToString ().Equals ("C")) {
					thePiece = SpawnNewPiece (i, j, PieceType.OBSTACLE_CC, false);
				} else if (pieceName [0].ToString ().Equals ("D")) {
					thePiece = SpawnNewPiece (i, j, PieceType.OBSTACLE_DD, false);
				} else if (pieceName [0].ToString ().Equals ("E")) {
					thePiece = SpawnNewPiece (i, j, PieceType.OBSTACLE_EE, false);
				} else if (pieceName [0].ToString ().Equals ("F")) {
					thePiece = SpawnNewPiece (i, j, PieceType.OBSTACLE_FF, false);
				}
				if (thePiece != null) {
					int parsedInt;
					// The second character sets the starting strength as digit minus one. Example:
					// "B3" parses to 3 and SetTheStrength(2); "B0" or a non-digit leaves the
					// prefab's default strength.
					bool isInit = Int32.TryParse (pieceName [1].ToString (), out parsedInt);
					if (isInit && thePiece.HasStrength() && parsedInt > 0) {
						thePiece.StrengthComponent.SetTheStrength (parsedInt-1);
					}
				}
            }
        }
       
        // This pass is what makes pieces2DArray full: "K" cells and any code not matched above
        // receive an EMPTY piece.
        for (int i=0; i<xDim; i++)
        {
            for (int j=0; j<yDim; j++)
            {
                if (pieces2DArray[i,j] == null)
                {
                    SpawnNewPiece(i, j, PieceType.EMPTY, false);
                }
            }
        }

		// Background Auto creation
		for (int i=0; i<backgroundMatrix.GetLength(0); i++)
		{
			for (int j=0; j<backgroundMatrix.GetLength(1); j++)
			{
				string bgBottomName = string.Empty;
				if (backgroundMatrix[i,j] != null) 
				{
					bgBottomName = backgroundMatrix [i, j].Trim();
				} 
				else 
				{
					Debug.LogError ("Background letter is null at :(" + i + "," + j + ")");
				}

				// Every cell except "0" gets a checkerboard tile at z 1.8: backgroundPrefab1 when
				// i and j have the same parity, otherwise backgroundPrefab2. Example: (0,0) and
				// (1,1) use prefab1, while (0,1) uses prefab2.
				if (!bgBottomName.Equals ("0")) {
					if (((i % 2 == 0) && (j % 2 == 0)) || 
					    ((i % 2 != 0) && (j % 2 != 0))) {
						GameObject backgroundTile = Instantiate (backgroundPrefab1, new Vector3 (GetWorldPosition (i, j).x, GetWorldPosition (i, j).y, 1.8f), Quaternion.identity);
						backgroundTile.transform.parent = this.transform;
					} else {
						GameObject backgroundTile = Instantiate (backgroundPrefab2, new Vector3 (GetWorldPosition (i, j).x, GetWorldPosition (i, j).y, 1.8f), Quaternion.identity);
						backgroundTile.transform.parent = this.transform;
					}
				}

				// The letter codes add border pieces at z 2 on top of that tile: a, b, c and d
				// place bgCorner at 0, 270, 90 and 180 degrees; h, k, n and u place bgEdge; p and
				// s place bgBothSide; v, x, y and z place bgExtrude.
				if (bgBottomName.Equals ("a")) {
					GameObject backgroundTile = Instantiate (bgCorner, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 0));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("b")) {
					GameObject backgroundTile = Instantiate (bgCorner, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 270));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("c")) {
					GameObject backgroundTile = Instantiate (bgCorner, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 90));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("d")) {
					GameObject backgroundTile = Instantiate (bgCorner, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 180));
					backgroundTile.transform.parent = this.transform;
				}


				// edges
				if (bgBottomName.Equals ("h")) {
					GameObject backgroundTile = Instantiate (bgEdge, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 90));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("k")) {
					GameObject backgroundTile = Instantiate (bgEdge, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 0));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("n")) {
					GameObject backgroundTile = Instantiate (bgEdge, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 180));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("u")) {
					GameObject backgroundTile = Instantiate (bgEdge, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 270));
					backgroundTile.transform.parent = this.transform;
				}



				if (bgBottomName.Equals ("p")) {
					GameObject backgroundTile = Instantiate (bgBothSide, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 180));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("s")) {
					GameObject backgroundTile = Instantiate (bgBothSide, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 270));
					backgroundTile.transform.parent = this.transform;
				}



				if (bgBottomName.Equals ("v")) {
					GameObject backgroundTile = Instantiate (bgExtrude, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 0));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("x")) {
					GameObject backgroundTile = Instantiate (bgExtrude, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 90));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("y")) {
					GameObject backgroundTile = Instantiate (bgExtrude, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 180));
					backgroundTile.transform.parent = this.transform;
				}

				if (bgBottomName.Equals ("z")) {
					GameObject backgroundTile = Instantiate (bgExtrude, GetWorldPosition (i, j) + new Vector3 (0, 0, 2), Quaternion.Euler (0, 0, 270));
					backgroundTile.transform.parent = this.transform;
				}
			}
		}



		// Runs up to its first yield right away, setting isFilling and resetting timeElapsed;
		// Start then runs before this fill can finish, so its reset of isFirstTimeFillCompleted
		// applies to this first fill.
		StartCoroutine(Fill());
	}

    void Start()
    {
        // Size is half the visible height, so the visible width is 2 * size * width / height = 9.4
        // world units on any aspect ratio. Example: at 1080 by 1920 the size is 1920 / 1080 * 4.7
        // ≈ 8.36.
        Camera.main.orthographicSize = Screen.height / (float) Screen.width * 9.4f / 2;
		isFirstTimeFillCompleted = false;
    }


	void Update()
	{
		timeElapsed += Time.deltaTime;
	}

	/// <summary>
	/// x grows to the right and y grows downward from the grid's transform, with integer halves of
	/// the dimensions. Example: with a 9 by 9 grid at the origin, cell (0,0) is at (-4, 4) and
	/// (8,8) at (4, -4); with xDim 8, columns run from -4 to 3.
	/// </summary>
	public Vector3 GetWorldPosition(int x, int y)
	{
		return new Vector3(transform.position.x - xDim/2 + x,
			transform.position.y + yDim/2 - y, 0);
	}
	/// <summary>
	/// Places the piece at z 1.5, apart from the main layer at z 0, and stores it only in
	/// obstDown2DArray, so pieces2DArray for that cell is untouched.
	/// </summary>
	public PieceGame SpawnObstacleDownPiece(
        int x,
        int y,
        PieceType theType
    )
    {
        GameObject newPiece = Instantiate(
            piecePrefabDict[theType], 
            GetWorldPosition(x, y)+new Vector3(0, 0, 1.5f), 
            Quaternion.identity
        );

        newPiece.name = "Piece(" + x + "," + y + ")";
        newPiece.transform.parent = this.transform;
		obstDown2DArray[x, y] = newPiece.GetComponent<PieceGame>();
		obstDown2DArray[x, y].Init(x, y, this, theType);

		return obstDown2DArray [x, y];
    }
  

	/// <summary>
	/// Overwrites pieces2DArray[x, y] without destroying the piece that was there, so each caller
	/// here first clears or destroys the old piece. When needSpecialBorn is true, the prefab must
	/// carry a PieceClearable.
	/// </summary>
	public PieceGame SpawnNewPiece(
        int x,
        int y,
        PieceType theType,
        bool needSpecialBorn
    )
    {
        GameObject newPiece = Instantiate(
            piecePrefabDict[theType], 
            GetWorldPosition(x, y), 
            Quaternion.identity
        );

        newPiece.name = "Piece(" + x + "," + y + ")";
        newPiece.transform.parent = this.transform;

        pieces2DArray[x, y] = newPiece.GetComponent<PieceGame>();
        pieces2DArray[x, y].Init(x, y, this, theType);

		if (needSpecialBorn) {
			pieces2DArray[x, y].GetComponent<PieceClearable>().OnSpecialBorn(false);
		}

        return pieces2DArray[x, y];
    }


	/// <summary>
	/// powerPieceId is 1-based: 1 SURROUND, 2 SURROUND_PLUS, 3 RAINBOW. The armed power goes to the
	/// next pressed piece that isn't an AA–FF obstacle and can be cleared; pressing any other keeps
	/// the power armed.
	/// </summary>
	private void generateGamePowerPieceAt (PieceGame piece) {
		// The checks run in order, so ForceClearPiece only fires when a power is armed and the
		// pressed piece is not an AA to FF obstacle; its false argument skips the EMPTY spawn, and
		// SpawnNewPiece then takes the cell.
		if (isGeneratePower && !isThisPieceObstacle(piece.X, piece.Y) && ForceClearPiece (piece.X, piece.Y,false)) {
			isGeneratePower = false;
			DataPreferance.instance.settleGamePower(powerPieceId,-1);
			// No EMPTY is spawned here because the power piece takes the cell, and a drag goes on
			// with it.
			pressedPiece = SpawnNewPiece (piece.X, piece.Y, powerPieceType [powerPieceId-1], true);
		}
	}

	 /// <summary>
	 /// Arms the power until a suitable piece is pressed; calling again before that replaces the
	 /// id.
	 /// </summary>
	 public void activateGamePower (int whichPower) {
		isGeneratePower = true;
		powerPieceId = whichPower;
	}


	/// <summary>
	/// Makes a single random attempt with no retry: it returns false when the chosen cell is not
	/// NORMAL, ROW_CLEAR or COLUMN_CLEAR, or when ForceClearPiece refuses it.
	/// </summary>
	public bool SpawnPieceAtRandomPosition(
        Grid.PieceType theType
    )
    {
		int theX = UnityEngine.Random.Range (0, xDim);
		int theY = UnityEngine.Random.Range (0, yDim);

		if (GetPieceFromCoordinate (theX, theY) == null) {
			return false;
		}

		if (pieces2DArray [theX, theY].Type == PieceType.NORMAL
			|| pieces2DArray [theX, theY].Type == PieceType.ROW_CLEAR
			|| pieces2DArray [theX, theY].Type ==PieceType.COLUMN_CLEAR) {
			if (ForceClearPiece (theX, theY,false)) {
				SpawnNewPiece (theX, theY, theType,true);
				return true;
			}
		}


		return false;
    }
   
   
    /// <summary>
    /// Only orthogonal neighbours count. Example: (2,3) and (2,4) are adjacent, (2,3) and (3,4) are
    /// not, and a piece is never adjacent to itself.
    /// </summary>
    public bool IsAdjacent(
        PieceGame piece1,
        PieceGame piece2
    )
    {
		if (piece1 == null || piece2 == null) {
			return false;
		}
		
		return (piece1.X == piece2.X && Mathf.Abs(piece1.Y - piece2.Y) == 1)
            || (piece1.Y == piece2.Y && Mathf.Abs(piece1.X - piece2.X) == 1);      
    }
   
    /// <summary>
    /// Tries a swap on the array, keeps it when it produces a match or involves a special piece,
    /// and otherwise restores the array and plays the bounce-back animation.
    /// </summary>
    public void SwapPieces(
        PieceGame piece1,
        PieceGame piece2
    )
    {
		// important to prevent during fill time
		if (DataPreferance.isGameOver) {
			return;
		}

		if (DataPreferance.isSwipePrevented) {
			return;
		}

		
		// Input is dropped while the board fills, during a wrong-swap animation, or when either
		// piece reports it cannot move.
		if (!DataPreferance.isFilling && !isWrongSwapRunning && piece1.IsMovable() && piece2.IsMovable())
        {
			// Back up swap
			pieces2DArray[piece1.X, piece1.Y] = piece2;
		 	// The array is swapped before the pieces move, so GetMatch(piece1, piece2.X, piece2.Y)
		 	// tests piece1 in its target cell against the board as it would be after the swap.
		 	pieces2DArray[piece2.X, piece2.Y] = piece1;


			// proper match check
			if (GetMatch (piece1, piece2.X, piece2.Y) != null 
				|| GetMatch (piece2, piece1.X, piece1.Y) != null 
				|| piece1.Type == PieceType.RAINBOW 
				|| piece2.Type == PieceType.RAINBOW
				|| piece1.Type == PieceType.SURROUND
				|| piece2.Type == PieceType.SURROUND
				|| piece1.Type == PieceType.SURROUND_PLUS
				|| piece2.Type == PieceType.SURROUND_PLUS
				|| ((piece1.Type == PieceType.ROW_CLEAR || piece1.Type == PieceType.COLUMN_CLEAR) 
						&& (piece2.Type == PieceType.ROW_CLEAR || piece2.Type == PieceType.COLUMN_CLEAR))) {

				// Reached when either piece makes a run of three at its new cell, when either is
				// RAINBOW, SURROUND or SURROUND_PLUS, or when both are row or column clearers,
				// even if their colors do not line up. piece1's cell is copied before it moves so
				// that piece2 is sent to piece1's starting cell.
				int piece1X = piece1.X; 
            	int piece1Y = piece1.Y;
				
	            piece1.MovableComponent.Move(piece2.X, piece2.Y, moveTime);
	            piece2.MovableComponent.Move(piece1X, piece1Y, moveTime);

				// Runs on the already swapped array while pressedPiece and enteredPiece are still
				// set, so a four-match here becomes ROW_CLEAR or COLUMN_CLEAR and is born at the
				// swapped piece's cell.
				ClearAllValidMatches();

				if (piece1.Type == PieceType.SURROUND || piece1.Type == PieceType.SURROUND_PLUS && piece1.IsClearable() && piece2.IsColored()) {
					ClearPiece (piece1.X, piece1.Y, true);
				}
				
				if (piece2.Type == PieceType.SURROUND || piece2.Type == PieceType.SURROUND_PLUS && piece2.IsClearable() && piece1.IsColored()) {
					ClearPiece (piece2.X, piece2.Y, true);
				}


				// The rainbow's PieceClearColor takes the other piece's color before the rainbow
				// is cleared; the other piece must be colored.
				if (piece1.Type == PieceType.RAINBOW && piece1.IsClearable () && piece2.IsColored ()) {
					PieceClearColor pieceClearColor = piece1.GetComponent<PieceClearColor> ();
					if (pieceClearColor) {
						pieceClearColor.Color = piece2.ColorComponent.Color;
					}

					ClearPiece (piece1.X, piece1.Y, true);
				}
				
				if (piece2.Type == PieceType.RAINBOW && piece2.IsClearable() && piece1.IsColored()) {
					PieceClearColor pieceClearColor = piece2.GetComponent<PieceClearColor>();
					if (pieceClearColor) {
						pieceClearColor.Color = piece1.ColorComponent.Color;
					}
						
					ClearPiece (piece2.X, piece2.Y, true);
				}

				// Two line clearers swapped together are both cleared at their new cells.
				if (piece1.Type == PieceType.ROW_CLEAR || piece1.Type == PieceType.COLUMN_CLEAR) {
					if (piece2.Type == PieceType.ROW_CLEAR || piece2.Type == PieceType.COLUMN_CLEAR) {
						ClearPiece (piece1.X, piece1.Y, true);
						ClearPiece (piece2.X, piece2.Y, true);
					}
				}


	            // Clearing these first means the matches found during the following Fill are
	            // handled as cascades, which take the random special-type branch in
	            // ClearAllValidMatches.
	            pressedPiece = null;
	            enteredPiece = null;
	            StartCoroutine(Fill());

				level.OnMove();
				consutiveWrongSwipe = 0;
			}
			else {		
				// no match
				consutiveWrongSwipe ++;
				if (consutiveWrongSwipe % 2 == 0) {
					level.ShowHowToPlay();
				}

				pieces2DArray[piece1.X, piece1.Y] = piece1;
		 		pieces2DArray[piece2.X, piece2.Y] = piece2;

				StartCoroutine (WrongSwapAnim (piece1, piece2));

				ManagerGameSound.instance.playWrongAnswer();
			}            
        }
    }

	/// <summary>
	/// Moves the pieces to each other's cells and back while the array keeps them in their original
	/// cells. Swapping is blocked for 0.3 + 0.5 = 0.8 seconds.
	/// </summary>
	IEnumerator WrongSwapAnim (PieceGame piece1, PieceGame piece2) {
		isWrongSwapRunning = true;

		int backUp1X = piece1.X; 
		int backUp1Y = piece1.Y;
		int backUp2X = piece2.X; 
		int backUp2Y = piece2.Y;

		piece1.MovableComponent.Move(piece2.X, piece2.Y, moveTime);
        piece2.MovableComponent.Move(backUp1X, backUp1Y, moveTime);

		yield return new WaitForSeconds(.3f);

		piece1.MovableComponent.Move(backUp1X, backUp1Y, moveTime);
        piece2.MovableComponent.Move(backUp2X, backUp2Y, moveTime);

		yield return new WaitForSeconds(.5f);
		isWrongSwapRunning = false;
	}

   
    /// <summary>
    /// generateGamePowerPieceAt may replace pressedPiece with a newly spawned power piece, so the
    /// drag then continues with that piece.
    /// </summary>
    public void PressPiece(
        PieceGame piece
    )
    {
        pressedPiece = piece;
		generateGamePowerPieceAt (piece);
    }
   
    public void EnterPiece(
        PieceGame piece
    )
    {
        enteredPiece = piece;
    }
   
    /// <summary>
    /// A swap only happens when both a pressed and an entered piece are set and they are orthogonal
    /// neighbours.
    /// </summary>
    public void ReleasePiece()
    {
        if (IsAdjacent(pressedPiece, enteredPiece))
        {
            SwapPieces(pressedPiece, enteredPiece);
        }  
    }

	/// <summary>
	/// Plays the hint pair through the normal press, enter and release path, so an armed power is
	/// also applied to matchingPiece1; it is refused while the board is filling.
	/// </summary>
	public void autoSwapByElmevo () {
		if (!DataPreferance.isFilling) {
			PressPiece (matchingPiece1);
			EnterPiece (matchingPiece2);
			ReleasePiece ();
		} else {
			Debug.LogError ("Board Filling not completed!---");
		}
	}

	/// <summary>
	/// Checks every 5 seconds and wiggles both pieces while timeElapsed is above 5. Once a new Fill
	/// resets timeElapsed, the next check ends this loop.
	/// </summary>
	IEnumerator showMatchingSuggestion (PieceGame Piece1, PieceGame Piece2) {
		bool repeat = true;
		while (repeat) {
			yield return new WaitForSeconds (5);
			if (timeElapsed > 5) {
				Piece1.ColorComponent.RotateForAttentionByElmevo ();
				Piece2.ColorComponent.RotateForAttentionByElmevo ();
			} else {
				repeat = false;
			}
		}
	}

	/// <summary>
	/// Both lists hold pairs: an even index is a piece and the next index is the piece it would
	/// swap with.
	/// </summary>
	List<PieceGame> possibleMatchesList = new List<PieceGame>();
	List<PieceGame> possibleSpecialMatchesList = new List<PieceGame>();

    /// <summary>
    /// Repeats rounds of falling and clearing until a round clears nothing, then picks a hint pair.
    /// When no move exists, it force-clears the board and starts a new Fill.
    /// </summary>
    public IEnumerator Fill()
    {
        bool needsRefill = true;
		DataPreferance.isFilling = true;

		timeElapsed = 0;
		// Counts rounds including the final one that cleared nothing. Example: a refill with no
		// cascade reports 1, and one cascade reports 2.
		int autoClearedHappened = 0;

        while (needsRefill)
        {	
			yield return new WaitForSeconds(fillTime); // Every time shows a nice effect
			// Checks the shared flags once per frame until the shake, the swipe motion and the
			// clear effects have all finished.
			while (DataPreferance.isBoardVibrating || !DataPreferance.isSwipedPieceMovingCompleted || !DataPreferance.isClearPieceEffectsCompleted) {
				yield return 0;
			}
                
			// Each step moves every piece at most one cell, so looping here makes pieces fall a
			// cell per fillTime.
			while (FillStepByStep())
            {
                inverse = !inverse;
                yield return new WaitForSeconds(fillTime);
            }
            // A true result means new EMPTY cells were made, so the outer loop runs another round.
            needsRefill = ClearAllValidMatches();
			autoClearedHappened ++;
        }

		level.OnNumOfAutoClearHappened (autoClearedHappened);

		if (possibleSpecialMatchesList != null) {
			possibleSpecialMatchesList.Clear();
		}

		// Holds either no entries or exactly two, a rainbow and a movable neighbour, so indexes 0
		// and 1 are both present whenever it is not empty.
		possibleSpecialMatchesList = GetPossibleSpacialMatchList();

			if (possibleSpecialMatchesList.Count > 0) {
			matchingPiece1 = possibleSpecialMatchesList[0];
			matchingPiece2 = possibleSpecialMatchesList[1];
		} else {
			if (possibleMatchesList != null) {
				possibleMatchesList.Clear ();
			}
			possibleMatchesList = GetPossibleMatchList();

			if (possibleMatchesList != null) {
				int willSuggestIndex = 0;

				// With an odd number of pairs the middle pair is suggested, otherwise the first.
				// Example: 6 entries make 3 pairs, and 6 / 2 - 1 = 2 selects entries 2 and 3; 4
				// entries select index 0. The index is always even, so it stays on a pair
				// boundary.
				if (possibleMatchesList.Count/2 % 2 == 1)
				{
					willSuggestIndex = possibleMatchesList.Count/2 - 1;
				}

				if (possibleMatchesList.Count > 0) {
					matchingPiece1 = possibleMatchesList[willSuggestIndex];
					matchingPiece2 = possibleMatchesList[willSuggestIndex+1];
				}
			} else {
				Debug.LogError ("Possible matches list: null");
			}
		}

		int totalMatches = 0;

		if (possibleMatchesList != null) {
			totalMatches = possibleMatchesList.Count + possibleSpecialMatchesList.Count;
		}

		Debug.Log ("Possible total match size: " + totalMatches);
		if (totalMatches > 0) {
			// 5 sec see any one clicked, if so stop it
			// else refresh, and hightlight two piece with btter on
			
			StartCoroutine (showMatchingSuggestion (matchingPiece1, matchingPiece2));	
		} else {

			// No move exists: after a one-second pause, every cell that is neither an AA to FF
			// obstacle nor OBSTACLE_TOP is force-cleared to EMPTY so that the next Fill deals a
			// new board.
			level.NoMatchAction();

			yield return new WaitForSeconds(1);
			
			for (int i=0; i<xDim; i++) {
				for (int j=0; j<yDim; j++) {
					if (isThisPieceObstacle(i, j) == false && pieces2DArray[i,j].Type != PieceType.OBSTACLE_TOP) {
						ForceClearPiece (i, j, true);
					}
				}
			}

			// The new Fill finishes this one: it clears isFilling and calls OnFillCompleted.
			StartCoroutine (Fill());
			yield break;
		}

		// Reached only when a move exists; this releases input through isFilling and lets
		// ClearPiece start breaking obstacles.
		isFirstTimeFillCompleted = true;
		DataPreferance.isFilling = false;

		level.OnFillCompleted();
    }
   
    /// <summary>
    /// Performs one step of gravity and returns true when any piece moved or was spawned. The scan
    /// starts at row yDim - 2 because each piece looks at row y + 1, one cell lower on screen;
    /// going from the bottom up means a piece that just moved is not moved again in the same step.
    /// </summary>
    public bool FillStepByStep()
    {
        bool movedPiece = false;

		// Except the top row
        for (int y = yDim-2; y >= 0; y--)
        { 		
            for (int loopX = 0; loopX < xDim; loopX++)
            { 	 
		        int x = loopX;  
		        if (inverse) {                                     
		            x = (xDim - 1) - loopX;
                }
                
				// Pieces that report they cannot move stay in place and are not pulled down.
				PieceGame pieceBelow = pieces2DArray[x, y];  
				if (!pieceBelow.IsMovable()) {    
					continue;
				}
				  
				PieceGame pieceBelowNext = pieces2DArray[x, y + 1];

				// Straight fall: the EMPTY below is destroyed, the piece takes its cell, and a new
				// EMPTY fills the cell it left.
				if (pieceBelowNext.Type == PieceType.EMPTY)
                {
                	Destroy(pieceBelowNext.gameObject);
			        pieceBelow.MovableComponent.Move(x, y + 1, moveTime);
				    pieces2DArray[x, y + 1] = pieceBelow;

				    SpawnNewPiece(x, y, PieceType.EMPTY, false);

                    movedPiece = true;
                } 
                else
                {
                    // When the cell below is occupied, the piece tries the two diagonal cells
                    // below it, left first, or right first when inverse is set.
                    for (int diag=-1; diag<=1; diag++)
                    {
						if (diag == 0) {
                     		continue;
						}

						int diagX = x + diag;

						if (inverse) {
							diagX = x - diag;
                  		}

						// Gap Next
						if (diagX < 0 || diagX >= xDim) {
							continue;
						}

						PieceGame diagonalPieceBelow = pieces2DArray[diagX, y + 1];

                     	if (diagonalPieceBelow.Type == PieceType.EMPTY)
                     	{
							// Next Three column Movable
							bool hasMovableInThreeColumbnRange = true;
							// Walks up column diagX from row y. If the first piece met can move,
							// that column will refill itself, so the diagonal is skipped. If the
							// first piece met is a non-EMPTY piece that cannot move, the cell is
							// cut off from above, so pieceBelow slides in. Example: an EMPTY (3,5)
							// under a fixed obstacle at (3,4) is filled by the piece at (2,4).
							for (int gap=y; gap>=0; gap--) 
							{
								PieceGame columnPieceInsideGap = pieces2DArray[diagX, gap];
								if (columnPieceInsideGap.IsMovable ()) {
									break;
								}

								if (!columnPieceInsideGap.IsMovable () && columnPieceInsideGap.Type != PieceType.EMPTY) {
									hasMovableInThreeColumbnRange = false;
									break;
								}																
							}

							if (hasMovableInThreeColumbnRange) {
								continue;
							}


							Destroy(diagonalPieceBelow.gameObject);
							pieceBelow.MovableComponent.Move(diagX, y + 1, moveTime);
						    pieces2DArray[diagX, y + 1] = pieceBelow;

						    SpawnNewPiece(x, y, PieceType.EMPTY, false);
                         	movedPiece = true;

                         	// At most one diagonal move is made per piece per step.
                         	break;
                     	}
                    }
                }
            }
        }
        // end of main loop


        for (int x = 0; x < xDim; x++)
        {
            // Each EMPTY in row 0 is replaced by a NORMAL piece of random color that is created
            // one cell above the board (y = -1) and then moved into row 0.
            PieceGame pieceBelow = pieces2DArray[x, 0];           

			if (pieceBelow.Type == PieceType.EMPTY)
            {
				Destroy(pieceBelow.gameObject);
                GameObject newPiece = Instantiate(
                    piecePrefabDict[PieceType.NORMAL], 
                    GetWorldPosition(x, -1), 
                    Quaternion.identity);
                
                newPiece.name = "GP";
                newPiece.transform.parent = transform;
 				
				pieces2DArray[x, 0] = newPiece.GetComponent<PieceGame>();
				pieces2DArray[x, 0].Init(x, -1, this, PieceType.NORMAL);
                pieces2DArray[x, 0].MovableComponent.Move(x, 0, moveTime);
                pieces2DArray[x, 0].ColorComponent.SetTheColor((PieceColor.ColorType)UnityEngine.Random.Range(
                    0, pieces2DArray[x, 0].ColorComponent.NumColors));

                movedPiece = true;
            }
        }

        return movedPiece;
    }



   
    /// <summary>
    /// Looks for a run through (newX, newY) as if piece were standing there, using the board for
    /// every other cell, and returns the matched pieces or null. The horizontal run is checked
    /// first; if it has three or more, vertical arms of at least two are added from the first run
    /// piece that has them, and the result is returned. Only when the horizontal run is shorter is
    /// the vertical run tried the same way. Example: reds at (2..4, 5) plus (4,6) and (4,7) give 5
    /// pieces.
    /// </summary>
    public List<PieceGame> GetMatch(PieceGame piece, int newX, int newY)
    {
        // Pieces that are not colored never match, so GetMatch returns null for them.
        if (piece.IsColored())
        { // If piece have colors. Anything colorable is colored
            PieceColor.ColorType color = piece.ColorComponent.Color;
			List<PieceGame> horizontalPieces = new List<PieceGame>();
			List<PieceGame> verticalPieces = new List<PieceGame>();
			List<PieceGame> matchingPieces = new List<PieceGame>();

            // First check horizontal (either LEFT or RIGHT can collect the piece)
			horizontalPieces.Add(piece);
            for (int dir = 0; dir <= 1; dir++)
            {
                for (int xOffset = 1; xOffset < xDim; xOffset++)
                {
					// Current Offset
					int x;
					if (dir == 0) { // Left
						x = newX - xOffset;
					}else { // right
						x = newX + xOffset;
					}


					// If Left Index is smaller than 0... or
					if (x < 0 || x >= xDim) {
						break;
					}

                    // The run stops at the first cell of another color or at the board edge.
                    if (pieces2DArray[x, newY].IsColored() && pieces2DArray[x, newY].ColorComponent.Color == color)
                    {
                        horizontalPieces.Add(pieces2DArray[x, newY]);
                    } else {
						// End of matches
						break;
					}
                }
            }               
           
            // Add all the horizontal pieces
            if (horizontalPieces.Count >= 3)
            {
				for (int i = 0; i < horizontalPieces.Count; i++) {
					matchingPieces.Add(horizontalPieces[i]);
				}
            }
            //Traverse all the horizonal pieces and add all the vertical matches
            if (horizontalPieces.Count >= 3)
            {
				for (int i = 0; i < horizontalPieces.Count; i++)
				{
					for (int dir = 0; dir <= 1; dir++) // South & North
					{
						// The arm scan starts from row newY in each run piece's column.
						for (int yOffSet = 1; yOffSet < yDim; yOffSet++)
						{
							int y;
							
							if (dir == 0) {
								y = newY - yOffSet;
							}
							else {
								y = newY + yOffSet;
							}
													 
							if (y < 0 || y >= yDim) {
								break;
							}
							
							if (pieces2DArray[horizontalPieces[i].X, y].IsColored() && pieces2DArray[horizontalPieces[i].X, y].ColorComponent.Color == color)
							{
								verticalPieces.Add(pieces2DArray[horizontalPieces[i].X, y]);
							} 
							else
							{
								break;
							}
						}
					}

					//If Match like the below image
					//X N N
					//N N N
					//X N X
					if (verticalPieces.Count < 2)
					{
						// An arm of fewer than two cannot form an L or a T, so it is dropped and
						// the next run piece is tried; the first arm of two or more is kept and
						// the search stops.
						verticalPieces.Clear();
					} 
					else {
						for (int j = 0; j < verticalPieces.Count; j++) {
							matchingPieces.Add(verticalPieces[j]);
						}
						break;
					}
				}
			}


            // Was enough match?
			if (matchingPieces.Count >= 3)
			{
				// Matches made by the horizontal check are returned here. The vertical check below
				// only runs when the horizontal run was shorter than three, so matchingPieces is
				// still empty at that point.
				return matchingPieces;
			}

            
			// Now we check VERTICAL first (either UP or DOWN CAN COLLECT)
			horizontalPieces.Clear();
			// horizontalPieces is reused below for the sideways arms.
			verticalPieces.Clear();
			verticalPieces.Add(piece);
			for (int dir = 0; dir <= 1; dir++) {
				for (int yOffset = 1; yOffset < yDim; yOffset++)
				{
					int y;

					if (dir == 0) { // Up
						y = newY - yOffset;
					}else { // Down
						y = newY + yOffset;
					}


					// If Up Index is smaller than 0... or
					if (y < 0 || y >= yDim) {
						break;
					}

					if (pieces2DArray[newX, y].IsColored() && pieces2DArray[newX, y].ColorComponent.Color == color)
					{
						verticalPieces.Add(pieces2DArray[newX, y]);
					} else {
						// End of matches
						break;
					}
				}
			}    
			
			//check if there's at least 3 match
			if (verticalPieces.Count >= 3)
			{
				for (int i = 0; i < verticalPieces.Count; i++) {
					matchingPieces.Add(verticalPieces[i]);
				}
			}


            //go right and left
			if (verticalPieces.Count >= 3)
			{
				for (int i = 0; i < verticalPieces.Count; i++)
				{
					for (int dir = 0; dir <= 1; dir++)
					{
						for (int xOffset = 1; xOffset < xDim; xOffset++)
						{
							//When dir == 0 => xOffset = x - xOffset else xOffset= x + xOffset
							int x;

							if (dir == 0) {
								x = newX - xOffset;
							}
							else {
								x = newX + xOffset;
							}
													 
							if (x < 0 || x >= xDim) {
								break;
							}																

							// Side arms are scanned along each vertical run piece's row, starting
							// from column newX.
							if (pieces2DArray[x, verticalPieces[i].Y].IsColored() && pieces2DArray[x, verticalPieces[i].Y].ColorComponent.Color == color)
							{
								horizontalPieces.Add(pieces2DArray[x, verticalPieces[i].Y]);
							}
							else
							{
								break;
							}
						}
					}        
					if (horizontalPieces.Count < 2)
					{
						horizontalPieces.Clear();
					} 
					else {
						for (int j = 0; j < horizontalPieces.Count; j++) {
							matchingPieces.Add(horizontalPieces[j]);
						}
						break;
					}
				}
			}


			if (matchingPieces.Count >= 3)
			{
				return matchingPieces;
			}
		}
       
        return null;
    }
   
   
    /// <summary>
    /// Scans rows from the top, one cell at a time, and clears every match found through
    /// ClearPiece. Matches of four or more leave a special piece in one of their cells. Returns
    /// true when anything was cleared, so that Fill knows another round is needed.
    /// </summary>
    public bool ClearAllValidMatches()
    {       
        bool needsRefill = false;
       
        for (int y = 0; y < yDim; y++)
        {
            for (int x = 0; x < xDim; x++)
            {
                if (pieces2DArray[x, y].IsClearable())
                {
					// only if piece are the right color...
                    List<PieceGame> match = GetMatch(pieces2DArray[x, y], x, y);
					// COUNT means no special piece, which is what a plain three-match leaves.
					PieceType specialPieceType = PieceType.COUNT; // Used as a flag value

					if (match != null) // random selecting of match
                    {
                        // The default birth cell is a random member of the match; a swapped piece
                        // in the match overrides it below.
                        PieceGame randomPiece = match[UnityEngine.Random.Range(0, match.Count)]; // UnityEngine because of some implementation are the same...

                        int specialPieceX = randomPiece.X;
                        int specialPieceY = randomPiece.Y;

                        // There are 5 cases here...
                        if (match.Count == 4)
                        {
							// CASE A: IF LAST SWAPPED PIECE IS NULL
							if (pressedPiece == null || enteredPiece == null) {
								// Four-match with no swap pending (a cascade or a fill): a 1 in 4
								// chance each of a random ROW_CLEAR or COLUMN_CLEAR (1 in 8 each),
								// COLUMN_AND_ROW, SURROUND, or SURROUND_PLUS.
								int randomId = UnityEngine.Random.Range(0, 4);
								if (randomId == 0) {
									specialPieceType = (PieceType)UnityEngine.Random.Range((int)PieceType.ROW_CLEAR, (int)PieceType.COLUMN_AND_ROW);
								}
								else if (randomId == 1) {
									specialPieceType = PieceType.COLUMN_AND_ROW;
								}
								else if (randomId == 2) {
									specialPieceType = PieceType.SURROUND;
								} else {
									specialPieceType = PieceType.SURROUND_PLUS;
								}
							}
                            // CASE B: IF SWAPPED PIECE ROW IS EQUAL TO NEW PIECE ROW
							else if (pressedPiece.Y == enteredPiece.Y)
                            {
								// A swap along a row gives ROW_CLEAR; a swap along a column gives
								// COLUMN_CLEAR.
								specialPieceType = PieceType.ROW_CLEAR;
							}
                            // CASE C: IF SWAPPED PIECE ROW IS NOT EQUAL TO THE NEW PIECE ROW
							else
                            {
								specialPieceType = PieceType.COLUMN_CLEAR;
							}
							
							
						}
                        else if (match.Count == 5)
                        {
							// CASE D: CREATE A RAINBOW FROM 5
							// RANDOM: an aditional random selection occur here.
							int randomId = UnityEngine.Random.Range(0, 3);
							// Five-match: RAINBOW, SURROUND or SURROUND_PLUS with a 1 in 3 chance
							// each; anything larger always gives SURROUND_PLUS.
							if (randomId == 0) {
								specialPieceType = PieceType.RAINBOW;
							}
							else if (randomId == 1) {
								specialPieceType = PieceType.SURROUND;
							}else {
								specialPieceType = PieceType.SURROUND_PLUS;
							}
                        }
                        else if (match.Count > 5)
                        {
							// CASE E: CREATE A BIG HOLE FROM 5+
							specialPieceType = PieceType.SURROUND_PLUS;
                        }

                        for (int i=0; i<match.Count; i++)
                        {
							if (ClearPiece(match[i].X, match[i].Y, true))
                            {
								needsRefill = true;

								// When a swapped piece is part of the match, the special piece is
								// born at its cell; if both swapped pieces are in the match, the
								// one later in match order wins.
								if (match[i] == pressedPiece || match[i] == enteredPiece)
								{
									specialPieceX = match[i].X;
									specialPieceY = match[i].Y;
								}
                            }
                        }

                        // STEP 2: Create a randomPiece per DEFAULT with it's x & y still at the old spot
                        // Our Default random piece.
                        if (specialPieceType != PieceType.COUNT)
                        {
							// Removes what now sits in the birth cell, normally the EMPTY that
							// ClearPiece just placed there, before the special piece takes it.
							Destroy(pieces2DArray[specialPieceX, specialPieceY].gameObject);
							PieceGame newPiece = SpawnNewPiece(specialPieceX, specialPieceY, specialPieceType, true);
							// Line clearers take the match's color from match[0]; RAINBOW and
							// SURROUND are set to ANY; SURROUND_PLUS keeps whatever color its Init
							// gives it.
							if ((specialPieceType == PieceType.ROW_CLEAR || specialPieceType == PieceType.COLUMN_CLEAR || specialPieceType == PieceType.COLUMN_AND_ROW) &&
							    newPiece.IsColored() && match [0].IsColored ()) {								
								newPiece.ColorComponent.SetTheColor (match [0].ColorComponent.Color);
							} else if (specialPieceType == PieceType.RAINBOW || specialPieceType == PieceType.SURROUND) {
								if (newPiece.IsColored ()) {
									newPiece.ColorComponent.SetTheColor (PieceColor.ColorType.ANY);
								}
							}
						}
                    }
                }
            }
        }
       
        return needsRefill;      
    }

	/// <summary>
	/// OBSTACLE_TOP and OBSTACLE_DOWN are not counted. Coordinates outside the board throw, so
	/// callers pass in-range cells.
	/// </summary>
	public bool isThisPieceObstacle (int x, int y) {
		if (pieces2DArray[x, y].Type == PieceType.OBSTACLE_AA ||
			pieces2DArray[x, y].Type == PieceType.OBSTACLE_BB ||
			pieces2DArray[x, y].Type == PieceType.OBSTACLE_CC ||
			pieces2DArray[x, y].Type == PieceType.OBSTACLE_DD ||
			pieces2DArray[x, y].Type == PieceType.OBSTACLE_EE ||
			pieces2DArray[x, y].Type == PieceType.OBSTACLE_FF) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears the piece with none of ClearPiece's OBSTACLE_TOP or obstacle handling, and leaves the
	/// cleared piece in the array unless asked to spawn an EMPTY. It returns false off the board,
	/// for pieces that cannot be cleared, and for pieces already being cleared, so a cell is
	/// cleared only once.
	/// </summary>
	public bool ForceClearPiece (int x, int y, bool alsoSpwanEmptyPiece) {
		if (GetPieceFromCoordinate (x, y) != null 
			&& pieces2DArray [x, y].IsClearable ()
			&& !pieces2DArray [x, y].ClearableComponent.IsBeingCleared) {

			pieces2DArray[x, y].ClearableComponent.ForcedClear();
			if (alsoSpwanEmptyPiece) {
				SpawnNewPiece (x, y, PieceType.EMPTY, false);
			}
			
			return true;
		}
		return false;
	}
   
    /// <summary>
    /// Returns false off the board, for pieces that cannot be cleared, and for pieces already being
    /// cleared; otherwise it returns true even when the cell holds an AA to FF obstacle. Such an
    /// obstacle is left as it is here and is only damaged by ClearObstacles from a neighbouring
    /// cell.
    /// </summary>
    public bool ClearPiece(int x, int y, bool alsoBreakObstacle)
    {
		if (GetPieceFromCoordinate (x, y) != null && pieces2DArray [x, y].IsClearable ()
		    && !pieces2DArray [x, y].ClearableComponent.IsBeingCleared) {

			// After the first fill, an OBSTACLE_TOP peels off into a NORMAL piece of its own color
			// instead of leaving the cell EMPTY.
			if (pieces2DArray [x, y].Type == PieceType.OBSTACLE_TOP && isFirstTimeFillCompleted) {
				PieceColor.ColorType pieceColor = pieces2DArray [x, y].ColorComponent.Color;
				pieces2DArray [x, y].ClearableComponent.Clear ();
				PieceGame generatedPiece = SpawnNewPiece (x, y, PieceType.NORMAL, false);
				generatedPiece.ColorComponent.SetTheColor (pieceColor);
			} else if (!isThisPieceObstacle (x, y)) {
				// A cell cleared this way always ends up holding an EMPTY piece, which is what
				// makes the next fill step pull pieces down into it.
				pieces2DArray [x, y].ClearableComponent.Clear ();
				SpawnNewPiece (x, y, PieceType.EMPTY, false);
			}
			// Obstacle damage only happens once the first fill has completed, so the board's own
			// opening matches never break obstacles.
			if (isFirstTimeFillCompleted && alsoBreakObstacle) {
				ClearObstacles (x, y);
				ClearOnlyObstacleDownPiece (x, y);
			}
			return true;
		}

		return false;
    }	

	/// <summary>
	/// Each hit lowers the strength by one, and the piece is cleared only once its strength is 0.
	/// Example: strength 2 takes three hits: 2 to 1, 1 to 0, then Clear.
	/// </summary>
	public bool ClearOnlyObstacleDownPiece(int x, int y)
    {
		if (obstDown2DArray[x, y] != null && obstDown2DArray[x, y].IsClearable() && !obstDown2DArray[x, y].ClearableComponent.IsBeingCleared)
		{
			if (obstDown2DArray [x, y].HasStrength () && obstDown2DArray [x, y].StrengthComponent.theStrength > 0) {
				obstDown2DArray[x, y].StrengthComponent.SetTheStrength(obstDown2DArray[x, y].StrengthComponent.theStrength-1);
			} else {
				obstDown2DArray[x, y].ClearableComponent.Clear();
			}
			return true;
		}

		return false;
    }

	/// <summary>
	/// Hits only the four orthogonal neighbours of (x, y), never the cell itself or diagonals. Each
	/// hit lowers strength by one until it reaches 0, and the next hit clears the obstacle and
	/// leaves an EMPTY.
	/// </summary>
	public void ClearObstacles(int x, int y) {
		// Horizontal
		for (int col = x - 1; col <= x + 1; col ++) {
			
			// Several cleared neighbours in one pass each land a hit. Example: an obstacle with
			// strength 1 beside two cleared cells drops to 0 and is then cleared.
			if (col != x && col >= 0 && col < xDim && isThisPieceObstacle (col, y) == true && pieces2DArray [col, y].IsClearable ()) {
				if (pieces2DArray [col, y].HasStrength () && pieces2DArray [col, y].StrengthComponent.theStrength > 0) {
					pieces2DArray [col, y].StrengthComponent.SetTheStrength (pieces2DArray [col, y].StrengthComponent.theStrength - 1);
				} else {
					pieces2DArray [col, y].ClearableComponent.Clear ();					
					SpawnNewPiece (col, y, PieceType.EMPTY, false);
				}
			}
		}
		// Vertical
		for (int row = y - 1; row <= y + 1; row ++) {
			
			if (row != y && row >= 0 && row < yDim && isThisPieceObstacle (x, row) == true && pieces2DArray [x, row].IsClearable ()) {
				if (pieces2DArray [x, row].HasStrength () && pieces2DArray [x, row].StrengthComponent.theStrength > 0) {
					pieces2DArray [x, row].StrengthComponent.SetTheStrength (pieces2DArray [x, row].StrengthComponent.theStrength - 1);
				} else {
					pieces2DArray [x, row].ClearableComponent.Clear ();					
					SpawnNewPiece (x, row, PieceType.EMPTY, false);
				}
			}
		}
	}

	   
    public void ClearRow(
        int row
    )
    {
        for (int x = 0; x < xDim; x++)
        {
            // Cells that cannot be cleared are skipped by ClearPiece, and every cleared cell also
            // breaks its neighbouring obstacles.
            ClearPiece(x, row, true);
        }
    }
   
    public void ClearColumn(
        int column
    )
    {
        for (int y = 0; y < yDim; y++)
        {
            ClearPiece(column, y, true);
        }
    }


    public void ClearSurround(
        int pX,
        int pY
    )
    {
		// Clears the 3 by 3 block centred on (pX, pY); cells off the board are refused by
		// ClearPiece's bounds check.
		for (int yOffset = pY-1; yOffset < pY - 1 + 3; yOffset++)
        {
			for (int xOffset = pX-1; xOffset < pX + 2; xOffset++)
            {
			    ClearPiece(xOffset, yOffset, true);
			}
		}
    }

	public void ClearSurroundPlus(
		int pX,
		int pY
	)
	{
		//"2" offset: "top"
		for (int yOffset = pY-2; yOffset < pY - 2 + 5; yOffset++)
		{
			// Clears a block 3 columns wide and 5 rows tall, rows pY - 2 to pY + 2. Example: at
			// (4,4) it covers x 3 to 5 and y 2 to 6, 15 cells.
			for (int xOffset = pX-1; xOffset < pX + 2; xOffset++)
			{
				ClearPiece(xOffset, yOffset, true);
			}
		}
	}

    public void ClearColor(
        PieceColor.ColorType color
    )
    {
        for (int x = 0; x < xDim; x++)
        {
            for (int y = 0; y < yDim; y++)
            {
                if (pieces2DArray[x, y].IsColored())
                {
                    // ANY as the argument clears every colored piece on the board.
                    if (pieces2DArray[x, y].ColorComponent.Color == color || color == PieceColor.ColorType.ANY)
                    {
                        ClearPiece(x, y, true);
                    }
                }
            }
        }
    }
   
   
    /// <summary>
    /// Collects pieces column by column, from x = 0 and top to bottom within each column.
    /// </summary>
    public List<PieceGame> GetPiecesOfType(
		PieceType type
    )
    {
        List<PieceGame> piecesOfType = new List<PieceGame>();
        for (int x = 0; x < xDim; x ++)
        {
            for (int y = 0; y < yDim; y ++)
            {
                if (pieces2DArray[x,y].Type == type)
                {
                    piecesOfType.Add(pieces2DArray[x,y]);
                }
            }
        }
        return piecesOfType;
    }

	public List<PieceGame> GetPiecesOfTypeByString(
		string type
		)
	{
		List<PieceGame> piecesOfType = new List<PieceGame>();
		for (int x = 0; x < xDim; x ++)
		{
			for (int y = 0; y < yDim; y ++)
			{
				// Compares against the enum's name, such as "RAINBOW", with case-sensitive string
				// equality.
				if (pieces2DArray[x,y].Type.ToString() == type)
				{
					piecesOfType.Add(pieces2DArray[x,y]);
				}
			}
		}
		return piecesOfType;
	}   
    /// <summary>
    /// Returns either an empty list or [rainbow, neighbour] for the first rainbow in column order.
    /// The neighbour must be movable and is chosen in the order x + 1, x - 1, y + 1, y - 1.
    /// </summary>
    public List<PieceGame> GetPossibleSpacialMatchList()
    {
        List<PieceGame> ListMatch = new List<PieceGame>();
        ListMatch = GetPiecesOfType(PieceType.RAINBOW);

        // Keep only the first one
        for (int i=ListMatch.Count-1; i>=0; i--)
        {
            // Entries are removed from the end, so only index 0, the first rainbow, remains.
            if (i==0){
                continue;
            }
            ListMatch.RemoveAt(i);
        }

        // find valid match of the firs item in the ListMatch
        if (ListMatch.Count > 0)
        {
			bool top = false; 
			bool bottom = false; 
			bool left = false;
			bool right = false;

			PieceGame item = GetPieceFromCoordinate(ListMatch [0].X + 1, ListMatch [0].Y);
			
			if (item != null) {
				right = item.IsMovable();
			}

			item = GetPieceFromCoordinate(ListMatch [0].X - 1, ListMatch [0].Y);
			if (item != null) {
				left = item.IsMovable();
			}

			item = GetPieceFromCoordinate(ListMatch [0].X, ListMatch [0].Y + 1);
			if (item != null) {
				top = item.IsMovable ();
			}

			item = GetPieceFromCoordinate(ListMatch [0].X, ListMatch [0].Y - 1);
			if (item != null) {
				bottom = item.IsMovable();
			}


			if (right)
			{
				ListMatch.Add(GetPieceFromCoordinate(ListMatch[0].X + 1, ListMatch[0].Y));
			}
			else if (left)
			{
				ListMatch.Add(GetPieceFromCoordinate(ListMatch[0].X - 1, ListMatch[0].Y));
			}
			else if (top)
			{
				ListMatch.Add(GetPieceFromCoordinate(ListMatch[0].X, ListMatch[0].Y + 1));
			}
			else if (bottom)
			{
				ListMatch.Add(GetPieceFromCoordinate(ListMatch[0].X, ListMatch[0].Y - 1));
			}
			else
			{
				ListMatch.Clear();
			}
        }      
        return ListMatch;
    }    

    /// <summary>
    /// Collects swap pairs from every four-cell window, first down each column and then along each
    /// row, then marks pairs that contain an unmovable piece for removal. Returns null rather than
    /// an empty list when no pair remains, and Fill checks for that.
    /// </summary>
    public List<PieceGame> GetPossibleMatchList()
    {
        List<PieceGame> pList = new List<PieceGame>();
        List<PieceGame> findSelectedItems = new List<PieceGame>();

		if (pList != null) {
			pList.Clear ();
		}

        // For every item on the board  
        // 1)  
        //                         N 
        //  N                      N 
		// X N    just like this we have only 1 X on the correct position which we can clear something        
        for (int x = 0; x < xDim; x++)
        {
			for (int y = 0; y < yDim; y++)
			{
				if (findSelectedItems != null) {
					findSelectedItems.Clear ();
				}
				
				findSelectedItems = listGetByOneDirection (x, y, true);
				if (findSelectedItems != null) {
					for (int i = 0; i < findSelectedItems.Count; i++) {
						pList.Add (findSelectedItems [i]);
					}
				}
			}
        }   


        // For every item on the board
        // 2).
        //  N X
        //    N  just like this we have only 1 X on the correct position which we can clear something
        for (int y = 0; y < yDim; y++)
        {
			for (int x = 0; x < xDim; x++)
            {
				if (findSelectedItems != null) {
					findSelectedItems.Clear ();
				}
				
				findSelectedItems = listGetByOneDirection (x, y, false);
				if (findSelectedItems != null) {
					for (int i = 0; i < findSelectedItems.Count; i++) {
						pList.Add (findSelectedItems [i]);
					}
				}
			}
        }

		// CLEAN UP THE ITEM : NOW THERE ARE SO MANY NON MOVABLE ITEM

		List<int> removedIndex = new List<int> ();

		// Decide which to remove
		for (int i = 0; i < pList.Count; i++) {
			// An unmovable entry marks its whole pair, found by index parity: an odd index pairs
			// with the entry before it, an even index with the entry after it.
			if (!pList[i].IsMovable()) {
				if (i % 2 == 1) { // KEEP THE BOTTOM ONE
					removedIndex.Add (i - 1);
					removedIndex.Add (i);
				} else { // KEEP THE UPPER ONE
					removedIndex.Add (i);
					removedIndex.Add (i + 1);
				}
			}
		}

		// Remove from the last to the first
		for (int i = pList.Count - 1; i >= 0; i--) {
			if (i < removedIndex.Count) {
				pList.RemoveAt (removedIndex[i]);
			}
		}

		if (pList.Count > 0) {
            return pList;
        }
        
        return null;
    }
   
    /// <summary>
    /// Since the array is full, null here only means the coordinates are off the board.
    /// </summary>
    public PieceGame GetPieceFromCoordinate(
        int coX,
        int coY
    )
    {
        if (coX >= 0 && coX < xDim && coY >= 0 && coY < yDim) {
        	return pieces2DArray[coX, coY];
		}
		else
		{
			return null;
		}
    }

	/// <summary>
	/// False when either piece is null or not colored, so cells off the board never count as a
	/// match.
	/// </summary>
	private bool isMatchColorBetween (PieceGame pieceA, PieceGame pieceB) {
		if (pieceA != null && pieceA.IsColored () && pieceB != null && pieceB.IsColored ()) {
			return pieceA.ColorComponent.Color == pieceB.ColorComponent.Color;
		}
		return false;
	}

	/// <summary>
	/// Looks at four cells in a line starting at (dirX, dirY), going down a column when
	/// isVertically is true and along a row otherwise, plus the cells on either side of the first
	/// three. Each rule finds one swap that would complete a run of three and adds that pair of
	/// pieces.
	/// </summary>
	private List<PieceGame> listGetByOneDirection (int dirX, int dirY, bool isVertically) {

		PieceGame first;
		PieceGame second;
		PieceGame third;
		PieceGame fourth;

		PieceGame beforeFirst;
		PieceGame beforeSecond;
		PieceGame beforeThird;

		PieceGame afterFirst;
		PieceGame afterSecond;
		PieceGame afterThird;

		if (isVertically) {
			first = GetPieceFromCoordinate(dirX, dirY);
			second = GetPieceFromCoordinate(dirX, dirY+1);
			third = GetPieceFromCoordinate(dirX, dirY+2);
			fourth = GetPieceFromCoordinate(dirX, dirY+3);

			beforeFirst = GetPieceFromCoordinate(dirX-1, dirY);
			beforeSecond = GetPieceFromCoordinate(dirX-1, dirY+1);
			beforeThird = GetPieceFromCoordinate(dirX-1, dirY+2);

			afterFirst = GetPieceFromCoordinate(dirX+1, dirY);
			afterSecond = GetPieceFromCoordinate(dirX+1, dirY+1);
			afterThird = GetPieceFromCoordinate(dirX+1, dirY+2);
		} else {
			first = GetPieceFromCoordinate(dirX, dirY);
			second = GetPieceFromCoordinate(dirX+1, dirY);
			third = GetPieceFromCoordinate(dirX+2, dirY);
			fourth = GetPieceFromCoordinate(dirX+3, dirY);

			beforeFirst = GetPieceFromCoordinate(dirX, dirY-1);
			beforeSecond = GetPieceFromCoordinate(dirX+1, dirY-1);
			beforeThird = GetPieceFromCoordinate(dirX+2, dirY-1);

			afterFirst = GetPieceFromCoordinate(dirX, dirY+1);
			afterSecond = GetPieceFromCoordinate(dirX+1, dirY+1);
			afterThird = GetPieceFromCoordinate(dirX+2, dirY+1);
		}
		
		List<PieceGame> list = new List<PieceGame>();

		// Example for a column: (2,1) and (2,2) are red and (1,0) is red, so swapping (2,0) with
		// (1,0) lines up three reds; the pair [first, beforeFirst] is added.
		if (first != null && first.IsMovable() && isMatchColorBetween(second, third) && isMatchColorBetween(second, beforeFirst)) {
			list.Add (first);
			list.Add (beforeFirst);
		}
		if (first != null && first.IsMovable() && isMatchColorBetween(second, third) && isMatchColorBetween(second, afterFirst)) {
			list.Add (first);
			list.Add (afterFirst);
		}
		if (second != null && second.IsMovable() && isMatchColorBetween(first, third) && isMatchColorBetween(first, beforeSecond)) {
			list.Add (second);
			list.Add (beforeSecond);
		}
		if (second != null && second.IsMovable() && isMatchColorBetween(first, third) && isMatchColorBetween(first, afterSecond)) {
			list.Add (second);
			list.Add (afterSecond);
		}
		// first and second match, and fourth has their color, so swapping third with fourth
		// completes a run of three.
		if (third != null && third.IsMovable() && isMatchColorBetween(first, second) && isMatchColorBetween(first, fourth)) {
			list.Add (third);
			list.Add (fourth);
		}
		// third and fourth match first's color, so swapping first with second puts that color into
		// second's cell and completes second, third, fourth.
		if (second != null && second.IsMovable() && isMatchColorBetween(third, fourth) && isMatchColorBetween(first, fourth)) {
			list.Add (first);
			list.Add (second);
		}
		if (third != null && third.IsMovable() && isMatchColorBetween(first, second) && isMatchColorBetween(first, beforeThird)) {
			list.Add (third);
			list.Add (beforeThird);
		}
		if (third != null && third.IsMovable() && isMatchColorBetween(first, second) && isMatchColorBetween(first, afterThird)) {
			list.Add (third);
			list.Add (afterThird);
		}
		
		// third and fourth match, and the side cell next to second has their color, so swapping
		// second with it completes second, third, fourth.
		if (second != null && second.IsMovable() && isMatchColorBetween(third, fourth) && isMatchColorBetween(fourth, beforeSecond)) {
			list.Add (second);
			list.Add (beforeSecond);
		}
		
		if (second != null && second.IsMovable() && isMatchColorBetween(third, fourth) && isMatchColorBetween(fourth, afterSecond)) {
			list.Add (second);
			list.Add (afterSecond);
		}

		// Two or more entries mean at least one pair was found; otherwise the window contributes
		// nothing and null is returned.
		if (list.Count >= 2) {
			return list;
		}

		return null;
	}
}
