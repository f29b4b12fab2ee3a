/*
 * Drives the level scene through the host's words and checks its panels, texts, sounds, saved
 * score and completion. Each test inherits Fresh's reset and then enters level 1, so it starts on
 * level 1's first frames with cleared prefs. Said captures the sounds a word makes, and Host.Run
 * advances extra frames where a result appears only after a delay. Some tests reach the car's
 * scripts directly, with SendMessage or a plain call, to set inputs that the words do not offer.
 */
using MadLevelManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static RCC_Settings.MobileController;

public class LevelTests : Fresh
{
	public LevelTests ()
	{
		// Runs after Fresh's constructor, so the menu is already open and the prefs are cleared
		// when level 1 is chosen.
		Enter ("1");
	}

	[Fact]
	public void J10_StartActivatesLevelAndPlacesCar ()
	{
		GamePlay level = Host.level;
		Assert.Equal (1, level.levelNo);
		Assert.True (level._Level [0].levelToActivate.activeSelf);
		Assert.Equal (1, Time.timeScale);
		Assert.True (Host.car.activeSelf);
		Assert.Equal (level._Level [0].playerPosition.position, Host.car.transform.position);
		Assert.Equal (level._Level [0].playerPosition.rotation, Host.car.transform.rotation);
		Assert.Equal ("0 / 3", level.noOfHits_txt.text);
		Assert.True (level.guide_pnl.activeSelf);
	}

	[Fact]
	public void CameraIsRetargetedOnlyWhenItHoldsACar ()
	{
		// Keeps the real builder and replaces entry 1 with one that first builds the level and
		// then gives the camera an old car, or none. The test expects the camera to be moved to
		// the new car only when it already held one.
		System.Action build = SceneManager.buildList [1].build;
		foreach (bool holding in new[] { true, false }) {
			SceneManager.buildList [1] = ("GamePlay", () => {
				build ();
				Host.level.PlayerCamera.GetComponent<RCC_Camera> ().playerCar = holding ? new GameObject ("old car").AddComponent<RCC_CarControllerV3> () : null;
			});
			Enter ("1");
			Assert.Equal (holding ? Host.car.GetComponent<RCC_CarControllerV3> () : null, Host.level.PlayerCamera.GetComponent<RCC_Camera> ().playerCar);
		}
	}

	[Fact]
	public void J11_PlayClicksAndClosesGuide ()
	{
		Assert.Contains ("[sound click]", Said ("Play"));
		Assert.False (Host.level.guide_pnl.activeSelf);
	}

	[Fact]
	public void J12_ConvertTimeShowsMinutesAndSeconds ()
	{
		Click ("ConvertTime");
		Assert.Equal ("02:05", Host.level.timer_txt.text);
	}

	[Fact]
	public void J13_CarControlChangeCycles ()
	{
		// Four clicks walk the whole cycle, wrapping from SteeringWheel back to TouchScreen.
		foreach (RCC_Settings.MobileController scheme in new[] { TouchScreen, Gyro, SteeringWheel, TouchScreen }) {
			Click ("CarControlChange");
			Assert.Equal (scheme, RCC_Settings.Instance.mobileController);
		}
	}

	[Fact]
	public void J14_HurdleHitsCountAndTheLimitFails ()
	{
		Assert.Contains ("[sound hit]", Said ("Hurdle"));
		Assert.Equal (Color.red, Host.hurdle.GetComponent<MeshRenderer> ().material.color);
		Assert.Equal ("1 / 3", Host.level.noOfHits_txt.text);
		Click ("Hurdle");
		// The third hit reaches level 1's limit of 3. Its fail sound comes within 1.9 s, but the
		// fail panel is expected only after 0.2 s more.
		Assert.Contains ("[sound level failed]", Said ("Hurdle", 1.9f));
		Assert.False (Host.level.fail_pnl.activeSelf);
		Host.Run (0.2f);
		Assert.True (Host.level.fail_pnl.activeSelf);
		Assert.False (Host.level.playerCarControls.activeSelf);
	}

	[Fact]
	public void SlowHurdleContactCountsNothing ()
	{
		// Speed 1, against the 5 that Do uses for "Hurdle".
		Host.car.SendMessage ("OnCollisionEnter", new Collision { gameObject = Host.hurdle, relativeVelocity = new Vector3 (0, 0, 1) });
		Assert.Equal ("0 / 3", Host.level.noOfHits_txt.text);
	}

	[Fact]
	public void J15_GateTriggerOpensTheLevelsGate ()
	{
		Click ("Gate");
		Assert.True (Host.level._Level [0].gateObject.GetComponent<Animator> ().GetBool ("GateOpen"));
	}

	[Fact]
	public void J16_FinishCompletesAndAddsToTheSavedScore ()
	{
		PlayerPrefs.SetInt ("Score", 100);
		Click ("Hurdle");
		Assert.Contains ("[sound level complete]", Said ("FinishLine", 1.9f));
		Assert.False (Host.car.GetComponent<RCC_CarControllerV3> ().engineRunning);
		// The saved 100 plus what this finish adds makes 425.
		Assert.Equal (425, PlayerPrefs.GetInt ("Score"));
		Assert.Equal ("Total Score: 425", Host.level.totalScore_txt.text);
		Assert.False (Host.level.success_pnl.activeSelf);
		Host.Run (0.2f);
		Assert.True (Host.level.success_pnl.activeSelf);
		Assert.False (Host.level.playerCarControls.activeSelf);
		Assert.True (MadLevelProfile.IsCompleted ("1"));
	}

	[Fact]
	public void FinishAfterFailOrTwiceChangesNothing ()
	{
		// A hitless finish of level 1 from 0 saves 375, and the second finish adds nothing.
		Click ("FinishLine", 3);
		Click ("FinishLine", 3);
		Assert.Equal (375, PlayerPrefs.GetInt ("Score"));
		Enter ("2");
		Click ("Hurdle");
		Click ("Hurdle");
		// Two hits reach level 2's limit, so the later finish is expected to save nothing and not
		// complete the level.
		Click ("FinishLine", 3);
		Assert.Equal (375, PlayerPrefs.GetInt ("Score"));
		Assert.False (Host.level.success_pnl.activeSelf);
		Assert.True (Host.level.fail_pnl.activeSelf);
		Assert.False (MadLevelProfile.IsCompleted ("2"));
	}

	[Fact]
	public void J17_PauseStopsTimeAfterOneSecondAndUnpauseRuns ()
	{
		// The pause panel opens at once, but time is expected to stop only after more than 1 s. At
		// 0.9 s the scale is still 1, an unpause within 1 s keeps it at 1, and a pause held 1.1 s
		// brings it to 0.
		Click ("PauseUnPause", 0.9f);
		Assert.True (Host.level.pause_pnl.activeSelf);
		Assert.Equal (1, Time.timeScale);
		Click ("PauseUnPause", 1);
		Assert.False (Host.level.pause_pnl.activeSelf);
		Assert.Equal (1, Time.timeScale);
		Click ("PauseUnPause", 1.1f);
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void SuccessPanelHoldsWhileTimeIsStopped ()
	{
		Click ("FinishLine");
		// Waits count scaled time, because the loop advances its clock by the scaled frame time.
		// With time stopped after about 1 s, the success panel's delay is still unspent.
		Click ("PauseUnPause", 5);
		Assert.False (Host.level.success_pnl.activeSelf);
		Click ("PauseUnPause", 1.1f);
		Assert.True (Host.level.success_pnl.activeSelf);
	}

	[Fact]
	public void J18_RestartNextLevelAndMainMenuLoadScenesWithEachLevelsGuide ()
	{
		Click ("Hurdle");
		Click ("Restart");
		Assert.Equal ("GamePlay", SceneManager.GetActiveScene ().name);
		Assert.Equal ("0 / 3", Host.level.noOfHits_txt.text);
		Click ("NextLevel");
		Assert.Equal ("LevelSelection", SceneManager.GetActiveScene ().name);
		Click ("2");
		Assert.Equal (2, Host.level.levelNo);
		Assert.False (Host.level.guide_pnl.activeSelf);
		Assert.Equal ("0 / 2", Host.level.noOfHits_txt.text);
		Click ("MainMenu");
		Assert.Equal ("MainMenu", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void J19_ControllerPushesLooseBodiesOnly ()
	{
		Rigidbody box = Host.box;
		// A push with y 0.5 is expected to give velocity (2, 0, 0). A downward push is expected to
		// leave the box still, and so is a push on a kinematic box, as the zero check after both
		// shows.
		Push (box.gameObject, new Vector3 (1, 0.5f, 0));
		Assert.Equal (new Vector3 (2, 0, 0), box.velocity);
		box.velocity = new Vector3 ();
		Push (box.gameObject, new Vector3 (1, -0.5f, 0));
		box.isKinematic = true;
		Push (box.gameObject, new Vector3 (1, 0, 0));
		Assert.Equal (new Vector3 (), box.velocity);
		// The gate has no Rigidbody; this push only has to return without an exception.
		Push (Host.gate, new Vector3 (1, 0, 0));
	}

	static void Push (GameObject body, Vector3 direction)
	{
		// Called directly rather than through SendMessage, so an exception fails the test instead
		// of being logged by PlayerLoop.Call.
		Host.car.GetComponent<player_collider> ().OnControllerColliderHit (new ControllerColliderHit { collider = body.GetComponent<Collider> (), moveDirection = direction });
	}
}
