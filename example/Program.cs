/*
 * Drives the game from the console: it registers the scenes that are built in code, loads the main
 * menu and turns each typed line into simulated player input. Run splits a line into words and
 * does one of three things. Setting commands change host state (platform, installed packages,
 * prefs) and return at once. Action commands act on live objects, then run two seconds of frames.
 * Show reads the live objects back as text: loaded scenes, the board, the home level list, enabled
 * Text labels and the music state. Lookups go through Found, which throws FormatException when
 * nothing is found, so Main prints the help text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: starts the stand-in, loads MainMenu, then reads typed commands, one a line,
/// runs the frames that follow each and prints what a player would see.
/// </summary>
public static class Program
{
	public const string Help =
		"Commands: click NAME | level N | swap X1 Y1 X2 Y2 | press X Y | drag SPEED DX | escape\n" +
		"  send OBJECT METHOD [INT] | platform NAME | install PACKAGE | pref KEY INT | wait SECONDS | show | quit";

	public static void Main()
	{
		Scenes.Register();
		SceneManager.LoadScene("MainMenu");
		// LoadScene only requests the load; RunFrame is where SceneManager.ProcessPending and
		// Start run, so frames are run before the first Show.
		Engine.RunFrames(2);
		Console.WriteLine(Help);
		Console.Write(Show());
		string line;
		// The loop ends at end of input, when ReadLine gives null, or on a line that is just quit
		// after trimming.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// Only reading errors are caught. A missing word gives IndexOutOfRangeException, a bad
			// number or an unfound object gives FormatException, and an unknown platform gives
			// ArgumentException. For example, level 0 asks for GetChild(-1), whose
			// ArgumentOutOfRangeException is an ArgumentException and so also ends here. Any other
			// exception ends the program.
			try
			{
				Console.Write(Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)));
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("Can't read that. " + Help);
			}
		}
	}

	/// <summary>
	/// Runs one command; actions are followed by two seconds of frames. Returns what to print.
	/// </summary>
	public static string Run(string[] words)
	{
		if (words.Length == 0) return "";
		switch (words[0])
		{
			case "show": return Show();
			// Runs its own span of time instead of the two seconds, and returns so it does not
			// fall through to them.
			case "wait": Engine.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture)); return "";
			case "click": Click(words[1]); break;
			case "level": PickLevel(Int(words[1])); break;
			case "swap": Swap(Int(words[1]), Int(words[2]), Int(words[3]), Int(words[4])); break;
			case "press": Press(Int(words[1]), Int(words[2])); break;
			case "drag": Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)); break;
			case "escape": Input.PressKey(KeyCode.Escape); break;
			// With a fourth word, its integer is passed and the stub's SendMessage looks for a
			// one-parameter method; without it, a parameterless one.
			case "send": Find(words[1]).SendMessage(words[2], words.Length > 3 ? (object)Int(words[3]) : null); break;
			// These setting commands return without running frames.
			case "platform": Application.platform = Enum.Parse<RuntimePlatform>(words[1]); return "";
			case "install": AndroidJavaObject.installedPackages.Add(words[1]); return "";
			case "pref": PlayerPrefs.SetInt(words[1], Int(words[2])); return "";
			default: return Help + "\n";
		}
		// Only the action commands that break out of the switch get here; two simulated seconds
		// are then run at Engine.FrameStep per frame.
		Engine.RunSeconds(2);
		return "";
	}

	static int Int(string word)
	{
		return int.Parse(word, CultureInfo.InvariantCulture);
	}

	static GameObject Find(string name)
	{
		return Found(GameObject.Find(name));
	}

	static T Found<T>(T found) where T : Object
	{
		// The T : Object constraint makes this use UnityEngine.Object's ==, so a destroyed object
		// also counts as null.
		if (found == null) throw new FormatException();
		return found;
	}

	public static void Click(string buttonName)
	{
		Found(Find(buttonName).GetComponent<Button>()).onClick.Invoke();
	}

	/// <summary>
	/// Clicks button N of the home level list.
	/// </summary>
	public static void PickLevel(int level)
	{
		Transform list = Found(Object.FindObjectOfType<HomeScrollManager>()).btnContainerPanel;
		// Levels are counted from 1: level 1 invokes child 0.
		list.GetChild(level - 1).GetComponent<Button>().onClick.Invoke();
	}

	static PieceGame Piece(int x, int y)
	{
		return Found(Found(Object.FindObjectOfType<Grid>()).GetPieceFromCoordinate(x, y));
	}

	/// <summary>
	/// Mouse down on the first cell, over the second, up: as a player drags one piece onto another.
	/// </summary>
	public static void Swap(int x1, int y1, int x2, int y2)
	{
		PieceGame first = Piece(x1, y1), second = Piece(x2, y2);
		// PieceGame forwards these messages to Grid.PressPiece, EnterPiece and ReleasePiece in
		// this order, and the release goes to the first piece.
		first.gameObject.SendMessage("OnMouseDown");
		second.gameObject.SendMessage("OnMouseEnter");
		first.gameObject.SendMessage("OnMouseUp");
	}

	public static void Press(int x, int y)
	{
		PieceGame piece = Piece(x, y);
		// With no enter message, the grid sees a press and a release on one piece.
		piece.gameObject.SendMessage("OnMouseDown");
		piece.gameObject.SendMessage("OnMouseUp");
	}

	/// <summary>
	/// A drag of the home panels: starts at that Mouse X speed, moves the panels by dx and ends.
	/// </summary>
	public static void Drag(float speed, float dx)
	{
		HomeScrollManager home = Found(Object.FindObjectOfType<HomeScrollManager>());
		// The stub keeps an axis value until it is set again, so Mouse X stays at this speed after
		// the drag.
		Input.SetAxis("Mouse X", speed);
		home.SendMessage("StartDrag");
		home.scrollPanel.anchoredPosition = new Vector2(home.scrollPanel.anchoredPosition.x + dx, 0);
		home.SendMessage("EndDrag");
	}

	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine("Scenes: " + string.Join(", ", SceneManager.LoadedSceneNames));
		Grid grid = Object.FindObjectOfType<Grid>();
		if (grid != null) text.Append(Board(grid));
		HomeScrollManager home = Object.FindObjectOfType<HomeScrollManager>();
		if (home != null) text.AppendLine("Home panel: " + HomeScrollManager.minPanelNum + "  Levels: " + Levels(home));
		// Enabled Texts with the same object name share one line, with their values in the order
		// the objects were made.
		foreach (IGrouping<string, Text> texts in Object.FindObjectsOfType<Text>().Where(t => t.enabled).GroupBy(t => t.name))
		{
			text.AppendLine("  " + texts.Key + ": " + string.Join(", ", texts.Select(t => t.text)));
		}
		// Music counts as on only when ManagerGameSound exists and its first looping AudioSource
		// is playing.
		AudioSource music = ManagerGameSound.instance ? ManagerGameSound.instance.GetComponents<AudioSource>().FirstOrDefault(a => a.loop) : null;
		text.AppendLine("Music: " + (music != null && music.isPlaying ? "on" : "off"));
		return text.ToString();
	}

	/// <summary>
	/// Each unlocked level with its stars, up to the locked one.
	/// </summary>
	static string Levels(HomeScrollManager home)
	{
		StringBuilder text = new StringBuilder();
		foreach (Transform button in home.btnContainerPanel)
		{
			ButtonHomeLevels level = button.GetComponent<ButtonHomeLevels>();
			// Stops at the first locked button: with stars 3 and 1 and then a lock, buttons
			// numbered 1 to 3 give "1[***] 2[*] 3[locked]".
			if (level.LockIcon.activeSelf) return text + level.TextLevelNumber.text + "[locked]";
			// A star counts when the Image on its img_inner child is enabled.
			int stars = level.StarImage.Count(s => s.transform.Find("img_inner").GetComponent<Image>().enabled);
			text.Append(level.TextLevelNumber.text + "[" + new string('*', stars) + "] ");
		}
		return text.ToString();
	}

	/// <summary>
	/// Colors is indexed by PieceColor.ColorType (RED gives r, ANY gives *), and Kinds by the
	/// numeric Grid.PieceType, so both follow those enums' order.
	/// </summary>
	const string Colors = "rgbypk*";
	const string Kinds = "   -|+oO@";

	/// <summary>
	/// Two characters a cell, then the K layer under it ("k" and its hits) or two blanks.
	/// </summary>
	static string Board(Grid grid)
	{
		StringBuilder text = new StringBuilder("Board (x right, y down):\n");
		// Maps "x,y" to the hits (theStrength + 1) of each live OBSTACLE_DOWN piece that is not
		// being cleared.
		Dictionary<string, int> under = Object.FindObjectsOfType<PieceGame>()
			.Where(p => p.Type == Grid.PieceType.OBSTACLE_DOWN && !p.ClearableComponent.IsBeingCleared)
			.ToDictionary(p => p.X + "," + p.Y, p => p.StrengthComponent.theStrength + 1);
		for (int y = 0; y < grid.yDim; y++)
		{
			for (int x = 0; x < grid.xDim; x++)
			{
				PieceGame piece = grid.GetPieceFromCoordinate(x, y);
				text.Append(Cell(piece));
				// Each cell takes five characters: two from Cell, then either k, the hit count and
				// a space, or three spaces.
				text.Append(under.ContainsKey(x + "," + y) ? "k" + under[x + "," + y] + " " : "   ");
			}
			text.AppendLine();
		}
		text.AppendLine("Legend: colour r g b y p(urple) k(pink) *(any); then ' ' normal, - row, | column, + both, o surround,");
		text.AppendLine("  O surround plus, @ rainbow; ## gap, .. empty, T cage, A1..F5 obstacle and its hits, k2 under-layer and its hits");
		return text.ToString();
	}

	static string Cell(PieceGame piece)
	{
		// The order of these checks matters: gaps, cages and lettered obstacles are handled before
		// the colour test.
		if (piece.Type == Grid.PieceType.GAP) return "##";
		if (piece.Type == Grid.PieceType.OBSTACLE_TOP) return "T" + Colors[(int)piece.ColorComponent.Color];
		// Substring(9, 1) takes the letter after "OBSTACLE_", so OBSTACLE_AA with theStrength 2
		// prints A3.
		if (piece.Type >= Grid.PieceType.OBSTACLE_AA) return piece.Type.ToString().Substring(9, 1) + (piece.StrengthComponent.theStrength + 1);
		if (!piece.IsColored()) return "..";
		return Colors[(int)piece.ColorComponent.Color] + Kinds.Substring((int)piece.Type, 1);
	}
}
