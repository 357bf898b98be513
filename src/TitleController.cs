using UnityEngine;

/// <summary>
/// Title screen: Escape quits, and LoadMainLevel starts a fly-forward camera move that fades out
/// and loads the main scene.
/// </summary>
public class TitleController : MonoBehaviour
{
	private UIPanel ui;

	//transition variables
	private Transition transition;
	private bool levelTransition;
	private float transitionTimer;

	// Use this for initialization
	void Start ()
	{
		ui = GameObject.Find ("UI").GetComponent<UIPanel> ();
		transition = GameObject.FindGameObjectWithTag("Transition").GetComponent<Transition>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) { //quit game on ESC key down
			Application.Quit();
		}

		//do level transtion
		if (levelTransition == true) {
			transitionTimer += Time.deltaTime;
			ui.alpha = 0;
			gameObject.transform.Translate (Vector3.forward * Time.deltaTime * 10.0f);
			gameObject.transform.Rotate (Vector3.forward * Time.deltaTime);
			// Fade is requested at 2 s so the screen has a second to go dark before the scene
			// loads at 3 s.
			if (transitionTimer >= 2.0f)
				transition.fadeOut = true;

			if (transitionTimer >= 3.0f)
				Application.LoadLevel ("Main");
		} else { //sitting at title screen, show ui
			// A factor of 0.2 per second makes the title UI fade in slowly.
			ui.alpha = Mathf.Lerp(ui.alpha, 1, Time.deltaTime * 0.2f);
		}
	}

	public void LoadMainLevel()
	{
		levelTransition = true;
	}


}
