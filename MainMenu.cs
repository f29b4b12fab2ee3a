/*
 * Drives the menu scene. It shows a car the camera orbits, lets the player cycle body and roof
 * colours stored in PlayerPrefs, and preloads the next scene in build order. Start begins the
 * async load with activation held back. Play shows the loading panel, and FixedUpdate fills the
 * bar at 0.1 per second, allowing activation once it is full, about ten seconds later. The colour
 * pickers wrap at both ends and switch the highlight from the old entry to the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class MainMenu : MonoBehaviour {

	public int bodyClrIndex;
	public int roofClrIndex;
	public Material bodyMaterial;
	public Material roofMaterial;
	public GameObject player;
	public GameObject menu_pnl;
	public GameObject loading_pnl;
	public GameObject inApp_pnl;
	public float cameraRotateSpeed;
	/// <summary>
	/// Per-step orbit angle in degrees, eased toward its target each FixedUpdate.
	/// </summary>
	float x, y;
	public Image loading_bar;
	[Header ("Volume")]
	public Button volumeBtn;
	public Sprite[] volumeSprite;
	[System.Serializable]
	public class BodyColor
	{
		public Color bodyClr;
		public Image clr_img;
		public GameObject highlightClr;
	}
	[System.Serializable]
	public class RoofColor
	{
		public Color roofClr;
		public Image clr_img;
		public GameObject highlightClr;
	}

    /// <summary>
    /// Saved colour indices must stay below these lengths, because Start uses them as indices
    /// without checking.
    /// </summary>
    public BodyColor[] _bodyColor = new BodyColor[1]; 
    public RoofColor[] _roofColor = new RoofColor[1]; 

	bool isLoadingActive;
	public AudioSource musicManager;

	AsyncOperation asyncOperation;

	void Start ()
	{
		Time.timeScale = 1;
		menu_pnl.SetActive (true);
		loading_pnl.SetActive (false);
		inApp_pnl.SetActive (false);
		// The next scene loads in the background while the menu is shown. allowSceneActivation
		// stays false until the loading bar fills.
		StartCoroutine (LoadNextScene ());
		loading_bar.fillAmount = 0;
		// All highlights are cleared before the saved choice is lit.
		for (int i = 0; i < _bodyColor.Length; i++) {
			_bodyColor [i].highlightClr.SetActive (false);
		}
		for (int i = 0; i < _roofColor.Length; i++) {
			_roofColor [i].highlightClr.SetActive (false);
		}
		// With nothing saved, GetInt returns 0, so the first colour is used.
		bodyClrIndex = PlayerPrefs.GetInt ("BodyColor");
		bodyMaterial.color = _bodyColor [bodyClrIndex].bodyClr;
		_bodyColor [bodyClrIndex].highlightClr.SetActive (true);
		roofClrIndex = PlayerPrefs.GetInt ("RoofColor");
		roofMaterial.color = _roofColor [roofClrIndex].roofClr;
		_roofColor [roofClrIndex].highlightClr.SetActive (true);
	}

	void FixedUpdate ()
	{
		if (isLoadingActive) {
			// Time.deltaTime inside FixedUpdate is the fixed step, so the fill rises by 0.1 per
			// second and takes about ten seconds from zero.
			loading_bar.fillAmount = loading_bar.fillAmount + (0.1f * Time.deltaTime);
			if (loading_bar.fillAmount >= 1) {
				asyncOperation.allowSceneActivation = true;
			}
		}

		// While the button is held, the orbit follows horizontal mouse movement, clamped to ±2 and
		// scaled by cameraRotateSpeed, and the view zooms toward 30. Once released, it eases to a
		// slow spin of 1% of the speed (1 degree per step at speed 100) and the view widens back
		// toward 40.
		if (Input.GetMouseButton (0)) {
			x = Mathf.Lerp (x, Mathf.Clamp (Input.GetAxis ("Mouse X"), -2, 2) * cameraRotateSpeed, Time.deltaTime * 5f);
			// Clamping first keeps the field of view between 30 and 40 before easing.
			Camera.main.fieldOfView = Mathf.Clamp (Camera.main.fieldOfView, 30, 40);
			Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 30, Time.deltaTime);
		} else {
			x = Mathf.Lerp (x, cameraRotateSpeed * 0.01f, Time.deltaTime * 5f);
			Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 40, Time.deltaTime);
		}
		Camera.main.transform.RotateAround (player.transform.position, Vector3.up, x);
	}

	IEnumerator LoadNextScene ()
	{
		// This needs a scene after the current one in the build list.
		asyncOperation = SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().buildIndex + 1);
		asyncOperation.allowSceneActivation = false;
		yield return null;
	}

	public void Play ()
	{
		menu_pnl.SetActive (false);
		inApp_pnl.SetActive (false);
		loading_pnl.SetActive (true);
		isLoadingActive = true;
		// Music is muted while the loading bar runs.
		musicManager.volume = 0;
	}

	public void ContinueToInApp ()
	{
		menu_pnl.SetActive (false);
		inApp_pnl.SetActive (true);
	}

	public void Volume ()
	{
		if (AudioListener.volume > 0) {
			AudioListener.volume = 0f;
			volumeBtn.image.sprite = volumeSprite [0];
		} else {
			AudioListener.volume = 1f;
			volumeBtn.image.sprite = volumeSprite [1];
		}
	}



	/// <summary>
	/// Wraps forward; with 4 colours, index 3 goes to 4, which is out of range, so it resets to 0.
	/// The choice is saved right away.
	/// </summary>
	public void BodyClrNext ()
	{
		_bodyColor[bodyClrIndex].highlightClr.SetActive(false);
		bodyClrIndex++;
		if (bodyClrIndex < _bodyColor.Length) {
			bodyMaterial.color = _bodyColor [bodyClrIndex].bodyClr;
			_bodyColor [bodyClrIndex].highlightClr.SetActive (true);
		} else {
			bodyClrIndex = 0;
			bodyMaterial.color = _bodyColor [bodyClrIndex].bodyClr;
			_bodyColor [bodyClrIndex].highlightClr.SetActive (true);
		}
		PlayerPrefs.SetInt ("BodyColor",bodyClrIndex);
	}

	/// <summary>
	/// Wraps backward; index 0 goes to -1, which becomes the last index.
	/// </summary>
	public void BodyClrPrev ()
	{
		_bodyColor[bodyClrIndex].highlightClr.SetActive(false);
		bodyClrIndex--;
		if (bodyClrIndex >= 0) {
			bodyMaterial.color = _bodyColor [bodyClrIndex].bodyClr;
			_bodyColor [bodyClrIndex].highlightClr.SetActive (true);
		} else {
			bodyClrIndex = _bodyColor.Length - 1;
			bodyMaterial.color = _bodyColor [bodyClrIndex].bodyClr;
			_bodyColor [bodyClrIndex].highlightClr.SetActive (true);
		}
		PlayerPrefs.SetInt ("BodyColor",bodyClrIndex);
	}

	/// <summary>
	/// Same forward wrap as BodyClrNext, applied to the roof list and its saved key.
	/// </summary>
	public void RoofClrNext ()
	{
		_roofColor[roofClrIndex].highlightClr.SetActive(false);
		roofClrIndex++;
		if (roofClrIndex < _roofColor.Length) {
			roofMaterial.color = _roofColor [roofClrIndex].roofClr;
			_roofColor [roofClrIndex].highlightClr.SetActive (true);
		} else {
			roofClrIndex = 0;
			roofMaterial.color = _roofColor [roofClrIndex].roofClr;
			_roofColor [roofClrIndex].highlightClr.SetActive (true);
		}
		PlayerPrefs.SetInt ("RoofColor",roofClrIndex);
	}

	/// <summary>
	/// Same backward wrap as BodyClrPrev, applied to the roof.
	/// </summary>
	public void RoofClrPrev ()
	{
		_roofColor[roofClrIndex].highlightClr.SetActive(false);
		roofClrIndex--;
		if (roofClrIndex >= 0) {
			roofMaterial.color = _roofColor [roofClrIndex].roofClr;
			_roofColor [roofClrIndex].highlightClr.SetActive (true);
		} else {
			roofClrIndex = _roofColor.Length - 1;
			roofMaterial.color = _roofColor [roofClrIndex].roofClr;
			_roofColor [roofClrIndex].highlightClr.SetActive (true);
		}
		PlayerPrefs.SetInt ("RoofColor",roofClrIndex);
	}

	public void Share ()
	{
	}

	public void Rate ()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.examplestudio.game");
	}

	public void GameQuit ()
	{
		// Application.Quit has no effect in the editor.
		Application.Quit ();
	}
	public void MoreGames ()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
}
