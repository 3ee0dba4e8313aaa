/*
 * Exercises the home screen and its menus. Home_1 is loaded, and the tests read the level buttons,
 * the sliding panels, the settings toggles, and the scenes and addresses that buttons open. Saved
 * values such as unlocked levels, stars, coins and the music setting are written through
 * DataPreferance before the scene loads, and Application.platform is set first as well, so the
 * scene sees them on start. Helpers find the nth level button by child index and treat an enabled
 * inner image as a button's mark.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : GameTest
{
	static HomeScrollManager Home()
	{
		Load("Home_1");
		return Object.FindObjectOfType<HomeScrollManager>();
	}

	static ButtonHomeLevels LevelButton(HomeScrollManager home, int level)
	{
		// Buttons are children of the container in level order, so level n sits at index n - 1.
		return home.btnContainerPanel.GetChild(level - 1).GetComponent<ButtonHomeLevels>();
	}

	static bool Marked(Component button)
	{
		// On the sound toggles the mark means the setting is off; on star images it means a star
		// was earned.
		return button.transform.Find("img_inner").GetComponent<Image>().enabled;
	}

	[Fact]
	public void FirstLaunchUnlocksLevelOneAndLocksTheNext()
	{
		HomeScrollManager home = Home();
		// On a fresh save only level 1 is unlocked, yet the list still holds a full block of 100
		// buttons. Level 2 shows a lock, level 3 gets the shaded material, and the unlocked level
		// 1 has no material.
		Assert.Equal(1, DataPreferance.instance.getTillUnlockedTotalLevel());
		Assert.Equal(100, home.btnContainerPanel.childCount);
		Assert.False(LevelButton(home, 1).LockIcon.activeSelf);
		Assert.True(LevelButton(home, 2).LockIcon.activeSelf);
		Assert.Equal(home.matUnlockedShade, LevelButton(home, 3).GetComponent<Image>().material);
		Assert.Null(LevelButton(home, 1).GetComponent<Image>().material);
	}

	[Fact]
	public void LevelListComesInBlocksOfAHundredWithStarsAndScrollsToTheReachedLevel()
	{
		// 150 unlocked levels need two blocks, hence 200 buttons. Level 1's two stars mark the
		// first two of its three star images, level 151 is locked, and the second block's scroll
		// sits at 0.25.
		DataPreferance.instance.setTillUnlockedTotalLevel(150);
		DataPreferance.instance.setStarRankingOfLevel(1, 2);
		HomeScrollManager home = Home();
		Assert.Equal(200, home.btnContainerPanel.childCount);
		Assert.Equal(new[] { true, true, false }, LevelButton(home, 1).StarImage.Select(s => Marked(s.transform)));
		Assert.True(LevelButton(home, 151).LockIcon.activeSelf);
		Assert.Equal(0.25f, home.btnHolderPanelArray[1].GetComponent<ScrollRectEx>().verticalNormalizedPosition);
	}

	[Theory]
	[InlineData(1, "LevelByScore")]
	[InlineData(2, "LevelByObstacle")]
	[InlineData(3, "Home_1")]
	public void PickingAnUnlockedLevelFadesAndOpensItsSceneByType(int level, string scene)
	{
		// With two levels unlocked, levels 1 and 2 are fading by 0.3 s and have opened the score
		// or obstacle scene by 0.8 s. Level 3 is locked, so there is no fade and Home_1 stays.
		DataPreferance.instance.setTillUnlockedTotalLevel(2);
		Home();
		Program.PickLevel(level);
		Engine.RunSeconds(0.3f);
		Assert.Equal(level < 3, ElmevoFade.instance.alpha > 0);
		Engine.RunSeconds(0.5f);
		Assert.Equal(scene, LoadedScenes());
	}

	[Theory]
	[InlineData("btnPlay", 1)]
	[InlineData("btnGoSettings", -1)]
	public void PanelButtonsSlideToTheirPanelAndCloseReturns(string button, int panel)
	{
		HomeScrollManager home = Home();
		// Play slides to panel 1 and Settings to panel -1. Panel n sits at -n screen widths, and
		// Close slides back to 0 within a second.
		Program.Click(button);
		Engine.RunSeconds(1);
		Assert.Equal(panel, HomeScrollManager.minPanelNum);
		Assert.Equal(-panel * Screen.width, home.scrollPanel.anchoredPosition.x, 0);
		Program.Click("btnClose");
		Engine.RunSeconds(1);
		Assert.Equal(0, home.scrollPanel.anchoredPosition.x, 0);
	}

	[Theory]
	[InlineData(0, -0.5f, 0, 1)]
	[InlineData(0, 0.5f, 0, -1)]
	[InlineData(0, 0.1f, -700, 1)]
	[InlineData(0, 0.1f, -300, 0)]
	[InlineData(-1, 0.1f, -700, 0)]
	public void DragMovesOnePanelByItsDirectionOrSnapsToTheNearest(int from, float speed, float dx, int panel)
	{
		Home();
		HomeScrollManager.minPanelNum = from;
		// A second lets the panels settle on the forced starting panel before the drag.
		Engine.RunSeconds(1);
		// From panel 0 a fast drag moves one panel against its speed sign: -0.5 goes to 1 and 0.5
		// to -1. A slow drag of 0.1 snaps by distance instead: 700 pixels left reaches panel 1,
		// 300 stays on 0, and from panel -1 the same 700 lands on 0.
		Program.Drag(speed, dx);
		Assert.Equal(panel, HomeScrollManager.minPanelNum);
	}

	[Fact]
	public void EscapeReturnsToPanelZeroThenOpensTheDialog()
	{
		Home();
		Program.Click("btnPlay");
		// The first Escape only brings the panel back to 0; the second, made from panel 0, opens
		// the dialog with code 1.
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrames(2);
		Assert.Equal(0, HomeScrollManager.minPanelNum);
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrames(2);
		Assert.Equal("Home_1,ElmevoDialogScene", LoadedScenes());
		Assert.Equal(1, ElmevoDialogManager.desideCode);
	}

	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, true)]
	[InlineData(RuntimePlatform.Android, false)]
	public void BuyCoinShowsOnlyOnIPhoneAndOpensTheShop(RuntimePlatform platform, bool shown)
	{
		// The platform is set before the scene loads, because the buy button exists only on
		// iPhone.
		Application.platform = platform;
		Home();
		Assert.Equal(shown, GameObject.Find("btnBuyCoin") != null);
		if (!shown) return;
		Program.Click("btnBuyCoin");
		Engine.RunFrames(2);
		Assert.Equal("Home_1,SceneIAP", LoadedScenes());
	}

	[Fact]
	public void HomeShowsTheSavedCoinsAndFollowsAChange()
	{
		DataPreferance.instance.addToAvailableCoin(120);
		Home();
		Assert.True(Shows("120"));
		DataPreferance.instance.addToAvailableCoin(30);
		// The new total appears within a second, without reloading the scene.
		Engine.RunSeconds(1);
		Assert.True(Shows("150"));
	}

	[Fact]
	public void MusicToggleFlipsTheSettingTheMarkerAndThePlayback()
	{
		Home();
		Button music = GameObject.Find("btnGameBgMusic").GetComponent<Button>();
		// The music source is found by its clip, and the marker is enabled while music is off.
		AudioSource speaker = Speaker(ManagerGameSound.instance.clipBgMusic);
		Assert.True(speaker.isPlaying);
		Program.Click("btnGameBgMusic");
		Assert.False(DataPreferance.instance.isBGMusicEnable());
		Assert.True(Marked(music));
		Assert.False(speaker.isPlaying);
		Program.Click("btnGameBgMusic");
		Assert.True(DataPreferance.instance.isBGMusicEnable());
		Assert.False(Marked(music));
		Assert.True(speaker.isPlaying);
	}

	[Fact]
	public void EffectsToggleSilencesEveryEffect()
	{
		Home();
		Program.Click("btnGameSFX");
		Assert.False(DataPreferance.instance.isSFXEnable());
		Assert.True(Marked(GameObject.Find("btnGameSFX").transform));
		// Waiting a second lets the toggle's own click finish, so any effect still playing after
		// the two calls comes from them; looping sources are left out of the check.
		Engine.RunSeconds(1);
		ManagerGameSound.instance.playButtonClick();
		ManagerGameSound.instance.playWrongAnswer();
		Assert.DoesNotContain(ManagerGameSound.instance.GetComponents<AudioSource>(), a => a.isPlaying && !a.loop);
		Program.Click("btnGameSFX");
		ManagerGameSound.instance.playWrongAnswer();
		Assert.True(Speaker(ManagerGameSound.instance.clipWrongAnswer).isPlaying);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, true, "fb://page/000000000000000")]
	[InlineData(RuntimePlatform.Android, false, "https://facebook.com/sample-studio-page/")]
	[InlineData(RuntimePlatform.IPhonePlayer, false, "fb://page/000000000000000 https://facebook.com/sample-studio-page/")]
	[InlineData(RuntimePlatform.LinuxPlayer, false, "fb://page/000000000000000 https://facebook.com/sample-studio-page/")]
	public void LikeOpensTheAppPageOrTheWebPage(RuntimePlatform platform, bool appInstalled, string urls)
	{
		Application.platform = platform;
		// On Android with the app package installed only the app page opens, and without it only
		// the web page. Any other platform opens the app address and then the web address, in that
		// order.
		if (appInstalled) AndroidJavaObject.installedPackages.Add("com.facebook.katana");
		Home();
		Program.Click("btnFbLike");
		Assert.Equal(urls, string.Join(" ", Application.openedURLs));
	}

	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.IPhonePlayer)]
	public void MoreGamesOpensTheStorePageOfThePlatform(RuntimePlatform platform)
	{
		Application.platform = platform;
		Home();
		Program.Click("btnMoreGames");
		// Exactly one address is opened: the developer page for the running platform.
		Assert.Equal(platform == RuntimePlatform.Android ? DataPreferance.dev_android_url : DataPreferance.dev_ios_url, Application.openedURLs.Single());
	}

	[Fact]
	public void DebugButtonFlipsTheAdsDebugFlag()
	{
		// The flag is read before loading because the shared setup does not reset it, so the test
		// checks a flip from whatever state it starts in.
		bool before = Ads0Manager.isAdsDebug;
		Home();
		Program.Click("btnDebugTest");
		Assert.Equal(!before, Ads0Manager.isAdsDebug);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HowToPlayOpensOverTheSettingsBlocksSwipesAndCloses(bool closeButton)
	{
		Home();
		Program.Click("btnGoSettings");
		// How-to-play opens beside Home_1 in its entering animation and blocks panel swipes while
		// it is open.
		Program.Click("btnHowToPlay");
		Engine.RunFrames(2);
		Assert.Equal("Home_1,SceneHowToPlay", LoadedScenes());
		Assert.Equal("TopToCenter", Object.FindObjectOfType<Animator>().currentState);
		Assert.True(DataPreferance.isSwipePrevented);
		// The close button plays the exit animation and the scene is gone half a second later,
		// while Escape closes it within two frames; either way swipes are allowed again.
		if (closeButton)
		{
			Program.Click("btnCloseHowToPlay");
			Engine.RunFrames(2);
			Assert.Equal("AnimCenterToRight", Object.FindObjectOfType<Animator>().currentState);
			Engine.RunSeconds(0.5f);
		}
		else
		{
			Input.PressKey(KeyCode.Escape);
			Engine.RunFrames(2);
		}
		Assert.Equal("Home_1", LoadedScenes());
		Assert.False(DataPreferance.isSwipePrevented);
	}

	[Fact]
	public void OneSoundManagerLivesAcrossScenes()
	{
		Load("MainMenu");
		ManagerGameSound first = ManagerGameSound.instance;
		// The main menu's sound manager holds the music clip without playing it. After Play loads
		// the home scene, the same instance is the only one and the music starts.
		Assert.False(Speaker(first.clipBgMusic).isPlaying);
		Program.Click("btnPlay");
		Engine.RunFrames(2);
		Assert.Same(first, ManagerGameSound.instance);
		Assert.Single(Object.FindObjectsOfType<ManagerGameSound>());
		Assert.True(Speaker(first.clipBgMusic).isPlaying);
	}

	[Fact]
	public void MusicStaysOffWhenDisabled()
	{
		// The setting is saved before loading, so music never starts.
		DataPreferance.instance.isBGMusicEnable(false);
		Home();
		Assert.False(Speaker(ManagerGameSound.instance.clipBgMusic).isPlaying);
	}
}
