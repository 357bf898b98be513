/*
 * Runs the end screen: the UI panel slowly fades in, and after PlayGame it fades out, sets the
 * transition's fadeOut and loads Main.
 */
using UnityEngine;

public class EndScreenController : MonoBehaviour 
{
	private UIPanel ui;
	private Transition transition;

	private bool levelTransition;

	private float transitionTimer;

	void Start () 
	{
		ui = GameObject.Find("UI").GetComponent<UIPanel>();
		transition = GameObject.FindGameObjectWithTag("Transition").GetComponent<Transition>();

		Screen.lockCursor = false;
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}

		if(levelTransition)
		{
			transitionTimer += Time.deltaTime;
			ui.alpha = Mathf.Lerp(ui.alpha, 0, Time.deltaTime * 2);
			transition.fadeOut = true;

			// The timer only advances after PlayGame, so the scene loads about two seconds after
			// it is called.
			if(transitionTimer >= 2)
			{
				Application.LoadLevel("Main");
			}
		}
		else
		{
			ui.alpha = Mathf.Lerp(ui.alpha, 1, Time.deltaTime * 0.3f);
		}
	}

	public void QuitApplication()
	{
		Application.Quit();
	}

	public void PlayGame()
	{
		levelTransition = true;
	}
}
