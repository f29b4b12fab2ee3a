/*
 * Resets the engine's lasting state before each test and offers helpers that turn host words into
 * clicks, then tests the main menu. Fresh clears the file-backed prefs, turns sound back on and
 * reopens the menu scene. Enter, Click and Said run a word and then a number of frames, with Said
 * also capturing the console output. The menu tests check restored and wrapping colour choices,
 * the camera's circling and dragging, loading into the level, panel swaps, the volume toggle,
 * links and quitting.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test begins from cleared PlayerPrefs, sound on, and the example's menu scene.
public class Fresh
{
	public Fresh ()
	{
		// Also deletes the prefs file in the current folder, so the scores, colours and
		// completions of earlier runs and tests are cleared.
		PlayerPrefs.DeleteAll ();
		// The volume is static and the volume word sets it to 0, so it is reset for the next test.
		AudioListener.volume = 1;
		Host.Open ();
	}

	// Chooses the level on the level-select screen, as the example's number word does.
	public static void Enter (string levelName)
	{
		SceneManager.LoadScene ("LevelSelection");
		// The named load switches only at the next step, so one frame runs first, and Do accepts
		// level numbers only while the level-select scene is active.
		Host.Run (0.02f);
		Click (levelName);
	}

	public static void Click (string word, float seconds = 0.02f)
	{
		Host.Do (word);
		Host.Run (seconds);
	}

	// What the stand-in wrote (sounds, addresses, quit) during the click and its frames.
	public static string Said (string word, float seconds = 0.02f)
	{
		TextWriter console = Console.Out;
		StringWriter said = new StringWriter ();
		// Only output written during this click and its frames is captured; the previous writer is
		// restored afterwards.
		Console.SetOut (said);
		Click (word, seconds);
		Console.SetOut (console);
		return said.ToString ();
	}
}

public class MenuTests : Fresh
{
	[Fact]
	public void J1_OpenRestoresSavedColoursAndPanels ()
	{
		PlayerPrefs.SetInt ("BodyColor", 2);
		PlayerPrefs.SetInt ("RoofColor", 1);
		// Saved before reopening, so MainMenu reads them as it starts: index 2 is the third
		// colour, (0, 0, 1), and index 1 is red.
		Host.Open ();
		MainMenu menu = Host.menu;
		Assert.True (menu.menu_pnl.activeSelf);
		Assert.False (menu.loading_pnl.activeSelf || menu.inApp_pnl.activeSelf);
		Assert.Equal (0, menu.loading_bar.fillAmount);
		Assert.Equal (new Color (0, 0, 1), menu.bodyMaterial.color);
		Assert.Equal (Color.red, menu.roofMaterial.color);
		Assert.Equal (new[] { false, false, true }, menu._bodyColor.Select (c => c.highlightClr.activeSelf));
		Assert.Equal (new[] { false, true, false }, menu._roofColor.Select (c => c.highlightClr.activeSelf));
	}

	[Fact]
	public void J2_BodyColourWrapsBothWaysAndIsSaved ()
	{
		// Previous from index 0 wraps to 2, and next from 2 wraps back to 0.
		Click ("BodyClrPrev");
		Assert.Equal (new Color (0, 0, 1), Host.menu.bodyMaterial.color);
		Assert.Equal (2, PlayerPrefs.GetInt ("BodyColor"));
		Click ("BodyClrNext");
		Assert.Equal (new[] { true, false, false }, Host.menu._bodyColor.Select (c => c.highlightClr.activeSelf));
		Assert.Equal (0, PlayerPrefs.GetInt ("BodyColor"));
	}

	[Fact]
	public void J3_RoofColourWrapsBothWaysAndIsSaved ()
	{
		Click ("RoofClrPrev");
		Assert.Equal (2, PlayerPrefs.GetInt ("RoofColor"));
		Click ("RoofClrNext");
		Assert.Equal (new Color (1, 1, 1), Host.menu.roofMaterial.color);
		Assert.Equal (0, PlayerPrefs.GetInt ("RoofColor"));
	}

	[Fact]
	public void J4_CameraCirclesSlowlyAndTurnsFastWhileDragging ()
	{
		Transform camera = Camera.main.transform;
		Vector3 start = camera.position;
		// Without input, 3 s are expected to move the camera 0.1 to 0.5 units and bring the field
		// of view from 60 to between 40 and 41.5. Half a second of dragging is expected to move it
		// more than 2 units.
		Host.Run (3);
		Assert.InRange ((camera.position - start).magnitude, 0.1f, 0.5f);
		Assert.InRange (Camera.main.fieldOfView, 40, 41.5f);
		start = camera.position;
		Click ("drag", 0.5f);
		Assert.True ((camera.position - start).magnitude > 2);
		Host.Run (2.5f);
		Assert.InRange (Camera.main.fieldOfView, 30, 31);
	}

	[Fact]
	public void J5_PlayFillsTheBarThenOpensTheLevel ()
	{
		// After 5 s the bar is expected to be half full, the music muted and the menu still
		// active. About 5 s more are expected to open the level.
		Click ("Play", 5);
		Assert.True (Host.menu.loading_pnl.activeSelf);
		Assert.False (Host.menu.menu_pnl.activeSelf || Host.menu.inApp_pnl.activeSelf);
		Assert.Equal (0, Host.menu.musicManager.volume);
		Assert.Equal (0.5f, Host.menu.loading_bar.fillAmount, 2);
		Assert.Equal ("MainMenu", SceneManager.GetActiveScene ().name);
		Host.Run (5.1f);
		Assert.Equal ("GamePlay", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void J6_ContinueToInAppSwapsPanels ()
	{
		Click ("ContinueToInApp");
		Assert.False (Host.menu.menu_pnl.activeSelf);
		Assert.True (Host.menu.inApp_pnl.activeSelf);
	}

	[Fact]
	public void J7_VolumeTogglesInMenuAndClicksInLevel ()
	{
		Click ("Volume");
		Assert.Equal ("muted", Host.menu.volumeBtn.image.sprite.name);
		Click ("Volume");
		Assert.Equal (1, AudioListener.volume);
		Assert.Equal ("sound on", Host.menu.volumeBtn.image.sprite.name);
		// The volume is static, so it is 1 here. In the level a single click is expected to mute
		// it and play the click sound.
		Enter ("1");
		Assert.Contains ("[sound click]", Said ("Volume"));
		Assert.Equal (0, AudioListener.volume);
	}

	[Fact]
	public void J8_J9_StoreAddressesOpenAndGameQuits ()
	{
		// Store links are printed rather than opened; in the level, RateUs is expected to open the
		// same store page as the menu's Rate.
		Assert.Contains ("[open https://play.google.com/store/apps/details?id=com.examplestudio.game]", Said ("Rate"));
		Assert.Contains ("apps/developer?id=Example+Studio]", Said ("MoreGames"));
		Assert.Contains ("[quit]", Said ("GameQuit"));
		Enter ("1");
		Assert.Contains ("apps/details?id=com.examplestudio.game]", Said ("RateUs"));
		Assert.Contains ("apps/developer?id=Example+Studio]", Said ("MoreGames"));
	}
}
