/*
 * Plays a random footstep clip at intervals while the object is grounded and a WASD key is held.
 */
using UnityEngine;

public class Walking : MonoBehaviour
{

	public AudioClip[] audioClip;
	public bool isWalking;
	public bool isSprinting;
	public float timer;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (GroundCheck () == true) {
			// The timer grows on every grounded frame, even when standing still.
			timer += Time.deltaTime;
			if (Input.GetKey (KeyCode.W) || Input.GetKey (KeyCode.A) || Input.GetKey (KeyCode.S) || Input.GetKey (KeyCode.D)) {
				isWalking = true;
			} else {
				isWalking = false;
			}
		
			// When the timer reaches 1, a clip plays. Random.Range with ints excludes the upper
			// bound, so any valid index can be picked.
			if (timer >= 1.0f && isWalking) {
				PlaySound (Random.Range (0, audioClip.Length));
				timer = 0;
			}
		
			// Holding shift adds twice the frame time, so steps come sooner.
			if (Input.GetKey (KeyCode.LeftShift) && isWalking) {
				isSprinting = true;
				timer += Time.deltaTime * 2.0f;
			} else {
				isSprinting = false;
				timer += Time.deltaTime * 1.0f;
			}
		}
	}

	void PlaySound (int clip)
	{
		// A new clip is skipped while the source is still playing.
		if (!audio.isPlaying) {
			audio.PlayOneShot (audioClip [clip]);
		}
	}

	bool GroundCheck ()
	{
		RaycastHit hit;
		Ray groundRay = new Ray (gameObject.transform.position, Vector3.down);

		//use a raycast to determine whether the playercontroller is grounded or not.
		if (Physics.Raycast (groundRay, out hit, 1.2f)) {
			return true;
		} else {
			return false;
		}
	}
}
