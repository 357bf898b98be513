/*
 * Shows message on the tutorial-tagged label when the Player enters this trigger. The first press
 * of keyCode afterwards hides the label and removes this component.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
	public string message = string.Empty;
	private GameObject uiLabel;
	private bool triggered = false;
	public KeyCode keyCode;
	private bool lockTrigger = false;


	// Use this for initialization
	void Start ()
	{
		uiLabel = GameObject.FindGameObjectWithTag ("tutorial");
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (triggered && !lockTrigger && Input.GetKeyDown (keyCode)) {
			uiLabel.GetComponent<UILabel> ().alpha = 0;
			lockTrigger = true;
			Destroy(this);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// triggered makes the message appear only once, even on later entries.
		if (other.gameObject.tag == "Player" && !triggered) {
			triggered = true;
			uiLabel.GetComponent<UILabel> ().alpha = 1;
			uiLabel.GetComponent<UILabel> ().text = message;
		}
	}
}
