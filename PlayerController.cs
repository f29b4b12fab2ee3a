/*
 * Sits on the player car and reports events to GamePlay.instance. A finish-line trigger starts
 * SuccessLevel, and a gate trigger opens the current level's gate animator. Hurdle collisions
 * count as hits and fail the level once the count reaches the level's limit.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	GamePlay gamePlay;
	[HideInInspector]
	public int hits;
	[Header ("Sounds")]
	public AudioSource soundEffectAS;

	public AudioClip soundHit;
	void Start () 
	{
		gamePlay = GamePlay.instance;
	}
	

	void Update () 
	{
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag ("FinishLine")) {
			StartCoroutine (gamePlay.SuccessLevel ());
			print ("Level Complete");
		} else if (other.gameObject.CompareTag ("Gate")) {
			print ("GateOpen");
			gamePlay._Level [gamePlay.levelNo - 1].gateObject.GetComponent<Animator> ().SetBool ("GateOpen", true);
		}
	}

	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.CompareTag ("Hurdle")) {
			// Collisions at a relative speed of 1 or less are ignored.
			if (collision.relativeVelocity.magnitude > 1) {
				if (!gamePlay.isLevelComplete) {
					collision.gameObject.GetComponent<MeshRenderer> ().material.color = Color.red;
					soundEffectAS.PlayOneShot (soundHit);
					hits++;
					gamePlay.noOfHits_txt.text = hits.ToString () + " / " + gamePlay._Level [gamePlay.levelNo - 1].noOfHits.ToString ();
				}
				// The check uses equality, and FailedLevel's guard makes repeated calls have no
				// effect.
				if (hits == gamePlay._Level [gamePlay.levelNo - 1].noOfHits) {
					StartCoroutine (gamePlay.FailedLevel ());
					print ("Level Fail");
				}
			}
		}
	}
}
