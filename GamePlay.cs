/*
 * Runs one level scene and holds its win and lose state. Awake parses the current level name as a
 * 1-based number and turns on that entry of _Level. Start places the chosen car at the level's
 * spawn point, aims the camera at it, and sets up the hit counter and guide panel.
 * PlayerController reports back through the static instance by starting SuccessLevel or
 * FailedLevel as coroutines; both check isLevelComplete and isLevelFail, so only the first result
 * counts. The other public methods are UI button handlers for pause, sound, control scheme and
 * scene changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class GamePlay : MonoBehaviour {

	/// <summary>
	/// Set in Awake. PlayerController reads it in its own Start, which runs after the Awake calls
	/// of objects loaded with the scene.
	/// </summary>
	public static GamePlay instance;

	public enum LevelTypes {
		Parking,
	};

	[System.Serializable]
	public class Level {
		public LevelTypes levelType;
		public GameObject levelToActivate;
		public Transform playerPosition;
		public GameObject gateObject;
		/// <summary>
		/// Number of hurdle hits at which PlayerController fails the level. It is also the
		/// right-hand number in the hit counter text.
		/// </summary>
		public int noOfHits;
		/// <summary>
		/// Time in seconds, formatted by ConvertTime.
		/// </summary>
		public float myTimer;
		public bool isGuidActive;
	}

	public int carIndex;

	[Header ("GamePlay")]
	public GameObject[] player;
	public GameObject PlayerCamera;
	public GameObject playerCarControls;
    public Level[] _Level = new Level[1]; 

	[Header("GUI")]
	public GameObject pause_pnl;
	public GameObject guide_pnl;
	public Text timer_txt;
	public Text noOfHits_txt;

	[Header("Level Up")]
	public GameObject success_pnl;
	public Text totalScore_txt;
	public Text reward_txt;

	[Header("Level fail")]
	public GameObject fail_pnl;

	public Button volumeBtn;
	public Sprite[] volumeSprite;

	bool gameEnd;
	int carControlChangeIndex;
	bool pause;
	bool camRotate;
	bool stopDelay;

	public int levelNo = 1;

	[HideInInspector]
	public bool isLevelComplete;

	[HideInInspector]
	public bool isLevelFail;

	[Header ("SoundTracks")]
	public AudioSource clickManager;
	public AudioClip soundClick;
	public AudioClip soundLvlFail;
	public AudioClip soundLvlCmplt;

	#region FetchCarData
	void Awake ()
	{
		instance = this;

		// The level name must be an integer, or int.Parse throws. _Level must hold at least
		// levelNo entries; level "3" uses _Level[2].
		levelNo = int.Parse (MadLevelManager.MadLevel.currentLevelName);
		_Level[levelNo-1].levelToActivate.SetActive (true);
	}

	#endregion

	#region Intialization
	void Start () {

		Time.timeScale = 1;
		// While pause is true the game is running, so the first PauseUnPause call opens the pause
		// panel.
		pause = true;
		gameEnd = true;
		isLevelFail = false;
		isLevelComplete = false;

		ActivateThingsAccordingToLevel ();

		player[carIndex].SetActive (true);
		// The camera is retargeted only when it already has a car assigned.
		if (PlayerCamera.GetComponent<RCC_Camera> ().playerCar) {
			PlayerCamera.GetComponent<RCC_Camera> ().SetTarget (player [carIndex]);
		}
		player [carIndex].transform.position = _Level [levelNo - 1].playerPosition.position;
		player [carIndex].transform.rotation = _Level [levelNo - 1].playerPosition.rotation;
		noOfHits_txt.text = "0 / " + _Level [levelNo - 1].noOfHits.ToString ();
		if (_Level [levelNo - 1].isGuidActive) {
			guide_pnl.SetActive (true);
		} else {
			guide_pnl.SetActive (false);
		}
	}
	#endregion


	void Update () {
		
	}

	void ActivateThingsAccordingToLevel ()
	{
	}

	public void Play ()
	{
		if (clickManager) {
			clickManager.PlayOneShot (soundClick);
		} else {
			Debug.LogError ("Massage! Please Assign Click Manager To Script");
		}

		guide_pnl.SetActive (false);
	}

	#region Timer
	public void ConvertTime ()
	{
		// Example: 125.7 seconds gives minutes 2 and seconds floor(5.7) = 5, shown as "02:05".
		int minutes = Mathf.FloorToInt (_Level[levelNo - 1].myTimer / 60F);
		int seconds = Mathf.FloorToInt (_Level[levelNo - 1].myTimer % 60F);
		timer_txt.text = minutes.ToString ("00") + ":" + seconds.ToString ("00");
	}
	#endregion



	public void CarControlChange ()
	{
		// The counter cycles from 1 to 3 and resets to 0 at 3. Starting from 0, presses give
		// TouchScreen, then Gyro, then SteeringWheel, then TouchScreen again.
		carControlChangeIndex++;

		switch (carControlChangeIndex) {
		case 1:
			RCC_Settings.Instance.mobileController = RCC_Settings.MobileController.TouchScreen;
			break;
		case 2:
			RCC_Settings.Instance.mobileController = RCC_Settings.MobileController.Gyro;
			break;
		case 3:
			RCC_Settings.Instance.mobileController = RCC_Settings.MobileController.SteeringWheel;
			carControlChangeIndex = 0;
			break;
		}
	}


	#region Success_Fail
	public IEnumerator SuccessLevel ()
	{
		if (!isLevelFail && !isLevelComplete) {

			if (clickManager) {
				clickManager.PlayOneShot (soundLvlCmplt);
			} else {
				Debug.LogError ("Massage! Please Assign Click Manager To Script");
			}

			isLevelComplete = true;
			gameEnd = true;
			// The base score loses 50 per hurdle hit; two hits give 375 - 100 = 275.
			int score = 375;
            player[carIndex].GetComponent<RCC_CarControllerV3>().engineRunning = false;
			score = score - player [carIndex].GetComponent<PlayerController> ().hits * 50;
			Score (score);
			// WaitForSeconds uses scaled time, so if TimeStop has set timeScale to 0 the panel
			// waits until time resumes.
			yield return new WaitForSeconds (2f);
			playerCarControls.SetActive (false);
			success_pnl.SetActive (true);
			MarkLevelCompleted ();

		}
	}
	public IEnumerator FailedLevel ()
	{
		print ("Level Fail");
		if (!isLevelComplete && !isLevelFail) {

			if (clickManager) {
				clickManager.PlayOneShot (soundLvlFail);
			} else {
				Debug.LogError ("Massage! Please Assign Click Manager To Script");
			}

			isLevelFail = true;
			gameEnd = true;
			yield return new WaitForSeconds (2f);
			playerCarControls.SetActive (false);
			fail_pnl.SetActive (true);
		}
	}
	#endregion


	/// <summary>
	/// Pausing freezes time one second later through Invoke, which still fires because time is
	/// running. Resuming cancels any pending TimeStop, so a quick pause and resume cannot freeze
	/// the game afterwards.
	/// </summary>
	public void PauseUnPause ()
	{
		if (clickManager) {
			clickManager.PlayOneShot (soundClick);
		} else {
			Debug.LogError ("Massage! Please Assign Click Manager To Script");
		}

		if (pause) {
			gameEnd = true;
			pause = false;
			pause_pnl.SetActive (true);
			Invoke ("TimeStop",1f);
		} else if (!pause) {
			gameEnd = false;
			pause = true;
			pause_pnl.SetActive (false);
			CancelInvoke ("TimeStop");
			Time.timeScale = 1;
		}
	}

	public void Score (int scoreValu)
	{
		// GetInt returns 0 for a missing key, so the first finished level starts the total from
		// zero.
		int totalScore = PlayerPrefs.GetInt ("Score");
		totalScore = totalScore + scoreValu;
		PlayerPrefs.SetInt ("Score",totalScore);
		totalScore_txt.text = "Total Score: " + totalScore.ToString ();
	}
	public void TimeStop ()
	{
		print ("TimeStop");
		Time.timeScale = 0;
	}

	public void Restart ()
	{
		if (clickManager) {
			clickManager.PlayOneShot (soundClick);
		} else {
			Debug.LogError ("Massage! Please Assign Click Manager To Script");
		}
		// Reloading by build index runs Start again, which sets timeScale back to 1.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}

	public void NextLevel ()
	{
		if (clickManager) {
			clickManager.PlayOneShot (soundClick);
		} else {
			Debug.LogError ("Massage! Please Assign Click Manager To Script");
		}
		SceneManager.LoadScene ("LevelSelection");
	}

	void MarkLevelCompleted()
	{
		// The level is stored under the same name that Awake parsed into levelNo.
		MadLevelManager.MadLevelProfile.SetCompleted (MadLevelManager.MadLevel.currentLevelName, true);
	}

	public void MainMenu ()
	{
		if (clickManager) {
			clickManager.PlayOneShot (soundClick);
		} else {
			Debug.LogError ("Massage! Please Assign Click Manager To Script");
		}

		SceneManager.LoadScene ("MainMenu");
	}

	public void Volume ()
	{
		if (clickManager) {
			clickManager.PlayOneShot (soundClick);
		} else {
			Debug.LogError ("Massage! Please Assign Click Manager To Script");
		}
		// Any nonzero volume counts as on. Sprite 0 is shown when muted and sprite 1 when sound is
		// on.
		if (AudioListener.volume > 0) {
			AudioListener.volume = 0f;
			volumeBtn.image.sprite = volumeSprite [0];
		} else {
			AudioListener.volume = 1f;
			volumeBtn.image.sprite = volumeSprite [1];
		}
	}

	public void RateUs ()
	{
		if (clickManager) {
			clickManager.PlayOneShot (soundClick);
		} else {
			Debug.LogError ("Massage! Please Assign Click Manager To Script");
		}
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.examplestudio.game");
	}

	public void MoreGames ()
	{
		if (clickManager) {
			clickManager.PlayOneShot (soundClick);
		} else {
			Debug.LogError ("Massage! Please Assign Click Manager To Script");
		}
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
}
