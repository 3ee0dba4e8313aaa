using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds, in code, each scene that the scripts load, with the objects, fields and prefabs that
/// they use. Sprites, clips and materials are blank named placeholders.
/// </summary>
public static class Scenes
{
	public static readonly string[] BuildOrder = { "MainMenu", "Home_1", "LevelByScore", "LevelByObstacle", "Level-2", "Level-3" };

	static readonly List<GameObject> toActivate = new List<GameObject>();

	/// <summary>
	/// Registers the builders with the stand-in; the scenes whose scripts aren't in the project
	/// (SceneWinLose, SceneGift, ElmevoPauseMenu, ElmevoDialogScene, SceneIAP) load empty.
	/// </summary>
	public static void Register()
	{
		SceneManager.SetBuildOrder(BuildOrder);
		SceneManager.sceneLoaded += Build;
	}

	static void Build(Scene scene, LoadSceneMode mode)
	{
		switch (scene.name)
		{
			case "MainMenu": MainMenu(); break;
			case "Home_1": Home(); break;
			case "LevelByScore": Level<LevelScore>(); break;
			case "LevelByObstacle": Level<LevelObstacle>(); break;
			case "Level-2": Level<LevelTimer>().timeInSeconds = 60; break;
			case "Level-3": Level<LevelTimer>().timeInSeconds = 90; break;
			case "SceneHowToPlay": HowToPlay(); break;
			default: return;
		}
		// Fields are set; now the scripts wake, as Unity does after it has read the scene.
		foreach (GameObject go in toActivate) go.SetActive(true);
		toActivate.Clear();
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component, new()
	{
		GameObject go = Obj(name, parent, x, y);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// A script's object, woken once the scene is built.
	/// </summary>
	static T Script<T>(string name) where T : Component, new()
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		toActivate.Add(go);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A button with an "img_inner" child image: the off marker or a star.
	/// </summary>
	static Button Toggle(string name, Transform parent)
	{
		Button button = Add<Button>(name, parent);
		Add<Image>("img_inner", button.transform).enabled = false;
		return button;
	}

	static void Sound()
	{
		ManagerGameSound sound = Script<ManagerGameSound>("ManagerGameSound");
		foreach (FieldInfo field in typeof(ManagerGameSound).GetFields())
		{
			if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, new AudioClip(field.Name));
		}
	}

	public static void MainMenu()
	{
		Sound();
		MainMenuManager menu = Script<MainMenuManager>("MainMenuManager");
		Transform canvas = new GameObject("Canvas").transform;
		menu.btnPlay = Add<Button>("btnPlay", canvas);
		menu.btnMoreGames = Add<Button>("btnMoreGames", canvas);
		menu.btnFbLike = Add<Button>("btnFbLike", canvas);
		menu.btnGameSFX = Add<Button>("btnGameSFX", canvas);
		menu.imgSFXoff = Add<Image>("imgSFXoff", menu.btnGameSFX.transform);
	}

	/// <summary>
	/// The settings page sits left of panel 0 and the level list (panel 1) right of it, one screen
	/// width apart, all inside the scroll panel.
	/// </summary>
	public static void Home()
	{
		Sound();
		Transform canvas = new GameObject("Canvas").transform;
		ElmevoFade fade = Script<ElmevoFade>("ElmevoFade");

		HomeScrollManager scroll = Script<HomeScrollManager>("HomeScrollManager");
		scroll.center = Add<RectTransform>("center", canvas);
		scroll.scrollPanel = Add<RectTransform>("scrollPanel", canvas);
		Transform settingsPage = Obj("settingsPage", scroll.scrollPanel, -Screen.width).transform;
		RectTransform panel0 = Add<RectTransform>("panel0", scroll.scrollPanel);
		RectTransform panel1 = Add<RectTransform>("panel1", scroll.scrollPanel, Screen.width);
		panel1.gameObject.AddComponent<ScrollRectEx>();
		scroll.btnHolderPanelArray = new RectTransform[] { panel0, panel1 };
		scroll.btnContainerPanel = Add<RectTransform>("btnContainerPanel", panel1);
		GridLayoutGroup layout = scroll.btnContainerPanel.gameObject.AddComponent<GridLayoutGroup>();
		layout.cellSize = new Vector2(200, 200);
		layout.spacing = new Vector2(40, 40);
		layout.constraintCount = 4;
		scroll.matUnlockedShade = new Material("matUnlockedShade");

		GameObject levelButton = Engine.NewPrefab("SinLevelButton");
		levelButton.AddComponent<Image>();
		levelButton.AddComponent<Button>();
		ButtonHomeLevels buttonLevels = levelButton.AddComponent<ButtonHomeLevels>();
		buttonLevels.TextLevelNumber = Add<Text>("TextLevelNumber", levelButton.transform);
		buttonLevels.LockIcon = Obj("LockIcon", levelButton.transform);
		buttonLevels.LockIcon.SetActive(false);
		buttonLevels.StarImage = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			buttonLevels.StarImage[i] = Toggle("star" + (i + 1), levelButton.transform).gameObject;
		}
		buttonLevels.TextBestScore = Obj("TextBestScore", levelButton.transform);
		scroll.SinLevelButton = levelButton;

		HomeObjectsManager home = Script<HomeObjectsManager>("HomeObjectsManager");
		home.homeTotalCoin = Add<Text>("homeTotalCoin", panel0);
		home.btnPlay = Add<Button>("btnPlay", panel0);
		home.btnGoSettings = Add<Button>("btnGoSettings", panel0);
		home.btnBuyCoin = Add<Button>("btnBuyCoin", panel0);

		GameSettingsManager settings = Script<GameSettingsManager>("GameSettingsManager");
		settings.btnDebugTest = Add<Button>("btnDebugTest", settingsPage);
		settings.btnGameBgMusic = Toggle("btnGameBgMusic", settingsPage);
		settings.btnGameSFX = Toggle("btnGameSFX", settingsPage);
		settings.btnHowToPlay = Add<Button>("btnHowToPlay", settingsPage);
		settings.btnFbLike = Add<Button>("btnFbLike", settingsPage);
		settings.btnMoreGames = Add<Button>("btnMoreGames", settingsPage);
		settings.btnClose = Add<Button>("btnClose", settingsPage);
	}

	public static void HowToPlay()
	{
		Sound();
		HowToPlayManager howToPlay = Script<HowToPlayManager>("HowToPlayManager");
		howToPlay.animatorPanel = Add<Animator>("panelHowToPlay", howToPlay.transform);
		howToPlay.btnClose = Add<Button>("btnCloseHowToPlay", howToPlay.animatorPanel.transform);
	}

	/// <summary>
	/// A prefab with a TextMesh or a UI text child "text_inner", removed after a while.
	/// </summary>
	static GameObject RisingText(string name, bool ui)
	{
		GameObject prefab = Engine.NewPrefab(name);
		prefab.AddComponent<AutoDestroy>();
		if (ui) Add<Text>("text_inner", prefab.transform);
		else prefab.AddComponent<TextMesh>();
		return prefab;
	}

	/// <summary>
	/// A level scene: the Canvas with the level's texts, slider, stars and pause button, the moves
	/// text, a ScoreAndCoinManager, the Grid with a prefab for each piece type, and the level script.
	/// </summary>
	public static T Level<T>() where T : Level, new()
	{
		Sound();
		Script<ScoreAndCoinManager>("ScoreAndCoinManager");
		Transform canvas = new GameObject("Canvas").transform;
		Script<StaticRemainMoves>("txtMoves").gameObject.AddComponent<Text>().transform.SetParent(canvas, false);

		T level = Script<T>("Level");
		level.currentLevelNumText = Add<Text>("txtLevelNumber", canvas);
		level.scoreText = Add<Text>("txtScore", canvas).gameObject;
		level.mainSlider = Add<Slider>("sliderScore", canvas);
		level.stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			level.stars[i] = Obj("star" + (i + 1), canvas, i - 1, 8);
			Add<Image>("inner_image", level.stars[i].transform).enabled = false;
		}
		level.risingTextPfav = RisingText("RisingText", false);
		level.risingUITextPfav = RisingText("RisingUIText", true);
		level.risingUITextBonusPfav = RisingText("RisingUITextBonus", true);
		level.flyingStar = Engine.NewPrefab("FlyingStar");
		level.flyingStar.AddComponent<FlyingStar>();
		Button pause = Add<Button>("btnPause", canvas);

		LevelScore score = level as LevelScore;
		if (score != null)
		{
			score.targetText = Add<Text>("txtTarget", canvas).gameObject;
			score.btnPauseMenu = pause;
		}
		LevelObstacle obstacle = level as LevelObstacle;
		if (obstacle != null)
		{
			obstacle.btnPauseMenu = pause;
			obstacle.flyingPiece = Engine.NewPrefab("FlyingPiece");
			obstacle.flyingPiece.AddComponent<SpriteRenderer>();
			obstacle.flyingPiece.AddComponent<FlyingPie>();
			obstacle.obs_display = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				obstacle.obs_display[i] = Obj("obsTarget" + (i + 1), canvas, i - 2, 7);
				obstacle.obs_display[i].AddComponent<Image>();
				Add<Text>("num_text", obstacle.obs_display[i].transform);
				obstacle.obs_display[i].SetActive(false);
			}
			LevelObstacle.ObsCat[] categories = (LevelObstacle.ObsCat[])Enum.GetValues(typeof(LevelObstacle.ObsCat));
			obstacle.obsSpriteArray = new LevelObstacle.obsCateg[categories.Length];
			for (int i = 0; i < categories.Length; i++)
			{
				obstacle.obsSpriteArray[i].obsCategory = categories[i];
				obstacle.obsSpriteArray[i].sprite = new Sprite(categories[i].ToString());
			}
		}

		Grid grid = Script<Grid>("Grid");
		level.grid = grid;
		grid.level = level;
		grid.backgroundPrefab1 = Tile("BackgroundTile1");
		grid.backgroundPrefab2 = Tile("BackgroundTile2");
		grid.bgBothSide = Tile("bgBothSide");
		grid.bgCorner = Tile("bgCorner");
		grid.bgEdge = Tile("bgEdge");
		grid.bgExtrude = Tile("bgExtrude");
		Grid.PieceType[] types = (Grid.PieceType[])Enum.GetValues(typeof(Grid.PieceType));
		List<Grid.PiecePrefab> prefabs = new List<Grid.PiecePrefab>();
		foreach (Grid.PieceType type in types)
		{
			if (type != Grid.PieceType.COUNT) prefabs.Add(new Grid.PiecePrefab { type = type, prefab = PiecePrefab(type) });
		}
		grid.piecePrefabArray = prefabs.ToArray();
		return level;
	}

	static GameObject Tile(string name)
	{
		GameObject tile = Engine.NewPrefab(name);
		tile.AddComponent<SpriteRenderer>();
		return tile;
	}

	/// <summary>
	/// EMPTY and GAP: a PieceGame only. NORMAL and the specials move, have one of six colours and
	/// clear (RAINBOW clears a colour). OBSTACLE_TOP: colour and clear, not movable. The K layer and
	/// the A–F obstacles: clear and strength, up to five hits.
	/// </summary>
	static GameObject PiecePrefab(Grid.PieceType type)
	{
		GameObject prefab = Engine.NewPrefab(type.ToString());
		SpriteRenderer sprite = Add<SpriteRenderer>("piece", prefab.transform);
		sprite.sprite = new Sprite(type.ToString());
		PieceGame piece = prefab.AddComponent<PieceGame>();
		piece.score = type == Grid.PieceType.NORMAL ? 10 : 20;
		if (type == Grid.PieceType.EMPTY || type == Grid.PieceType.GAP)
		{
			return prefab;
		}
		bool moves = type >= Grid.PieceType.NORMAL && type <= Grid.PieceType.RAINBOW;
		if (moves)
		{
			prefab.AddComponent<PieceMovable>();
		}
		if (moves || type == Grid.PieceType.OBSTACLE_TOP)
		{
			PieceColor color = prefab.AddComponent<PieceColor>();
			color.colorSprites = new PieceColor.ColorSprite[6];
			for (int i = 0; i < 6; i++)
			{
				color.colorSprites[i].color = (PieceColor.ColorType)i;
				color.colorSprites[i].sprite = new Sprite(type + "_" + (PieceColor.ColorType)i);
			}
		}
		if (type == Grid.PieceType.RAINBOW)
		{
			prefab.AddComponent<PieceClearColor>();
		}
		else
		{
			prefab.AddComponent<PieceClearable>();
		}
		if (type >= Grid.PieceType.OBSTACLE_DOWN)
		{
			PieceStrength strength = prefab.AddComponent<PieceStrength>();
			strength.strengthSpriteArray = new Sprite[5];
			for (int i = 0; i < 5; i++) strength.strengthSpriteArray[i] = new Sprite(type + "_hits" + (i + 1));
			strength.exploStrengthBrust = Engine.NewPrefab("ExploStrengthBurst");
			strength.exploStrengthBrust.AddComponent<AutoDestroy>().autoDestroyAfter = 0.5f;
		}
		return prefab;
	}
}
