/*
 * Drives the player's screen effects, capture-point progress and the win and death sequences.
 * Start finds scene objects by tag and switches the image effects and PLD UI off. Each frame
 * Update checks for a win or death, tunes the bloom and saturation targets from the enemy
 * distance, and then turns the night vision effects on or off. OnTriggerStay and OnTriggerExit
 * build and reset progress in captureStatus and set capturedPoints, which Update reads to detect
 * the win. Each new capture also raises the AmbientEnemy spawn chance and lowers its time between
 * spawns.
 */
using UnityEngine;
using System.Linq;
using System;

public class PlayerVisuals : MonoBehaviour
{
	/// <summary>
	/// Progress of each point from 0 to 100. Index 0 to 3 matches the A_Point to D_Point tags.
	/// </summary>
	[HideInInspector]
	public float[] captureStatus = new float[4];
	public bool DebugViewSpawns = false;
	/// <summary>
	/// Set once a point reaches 100 and never cleared here. All four true means a win.
	/// </summary>
	public bool[] capturedPoints = new bool[4];

	public AudioClip pldSound;
	[HideInInspector]
	public GameObject secondarySounds;
	/// <summary>
	/// Progress gained per second. It drops by 2 for each captured point, so a rate of 10 takes 10
	/// seconds per point and the next point takes 12.5 seconds at 8.
	/// </summary>
	public float pointCaptureRate;
	public float stdFOV = 60;
	public float zoomFOV = 45;

	public bool nightVision;
	public bool sprinting;
	public bool playerWin;

	private Light masterLight;

	private Animator playerAnimations;

	/// <summary>
	/// Intensity given to the master light at start and restored when night vision switches off.
	/// </summary>
	public float originalLightIntensity;

	[HideInInspector]
	public GameObject playerDMG;
	[HideInInspector]
	public Bloom bloom;
	[HideInInspector]
	public ColorCorrectionCurves colorCorrection;
	[HideInInspector]
	public NoiseAndGrain noise;
	[HideInInspector]
	public GameObject masterCaptureUIObject;
	[HideInInspector]
	public GameObject capturedPointLabel;
	[HideInInspector]
	public GameObject pointStatusBar;
	[HideInInspector]
	public UILabel[] capturePointLabels;
	[HideInInspector]
	public bool rayHitEnemy;
	[HideInInspector]
	public GameObject enemy;
	[HideInInspector]
	public GameObject flareWhiteout;
	[HideInInspector]
	public UILabel flareCountLabel;
	public bool flareFX;

	private UIPanel pldUI;
	private UILabel rangeLabel;
	private UILabel timeLabel;
	/// <summary>
	/// Target saturation for night vision. PLDVisionMod overwrites it every frame.
	/// </summary>
	private float maximumColorSaturation = 5;
	private float normalBloomIntensity = 0.5f;
	private float normalBloomThresh = 0.5f;
	private float maximumBloomIntensity = 10;
	private UITexture pldBlackout;
	private GameObject pldObject;
	private GameObject[] pointMarkers;
	private Transition transition;
	private UIPanel masterPlayerUI;

	private float flareTimer;
	private float deathTimer;
	private bool winFXlock;
	/// <summary>
	/// Seconds since all points were captured. The scene changes at 2.
	/// </summary>
	private float winTimer;
	private float enemyDistance;
	/// <summary>
	/// Seconds night vision has been held on. The effects only start after 0.5.
	/// </summary>
	private float pldDelay;
	/// <summary>
	/// Lets the PLD sound play once per activation. It is cleared when night vision turns off.
	/// </summary>
	private bool audioLock;
	private GameObject[] spawnPoints;
	private PlayerController pc;
	private AmbientEnemy ae;

	[HideInInspector]
	public GameObject[] flareTooltips;

	// Use this for initialization
	void Start ()
	{
		Camera.main.depthTextureMode = DepthTextureMode.Depth;

		// A missing tagged object only logs a message here.
		try
		{
			masterLight = GameObject.FindGameObjectWithTag ("MasterLight").GetComponent<Light> ();
		}
		catch
		{
			Debug.Log ("Player Visuals wants master light in scene, but can't find one!");
		}

		try
		{
			pldUI = GameObject.FindGameObjectWithTag ("PLD_UI").GetComponent<UIPanel> ();
			rangeLabel = GameObject.Find ("PLD_RANGE").GetComponent<UILabel> ();
			timeLabel = GameObject.Find ("PLD_TIME").GetComponent<UILabel> ();
		}
		catch
		{
			Debug.Log ("Player Visuals wants PLD_UI (and/or it's elements) in scene, but can't find it!");
		}

		pc = GetComponent<PlayerController> ();

		masterPlayerUI = GameObject.FindGameObjectWithTag ("UI").GetComponent<UIPanel> ();
		ae = GameObject.FindGameObjectWithTag ("EnemyController").GetComponent<AmbientEnemy> ();
		spawnPoints = GameObject.FindGameObjectsWithTag ("EnemySpawn");

		// The capture bar stays hidden until the player stands in a capture point.
		masterCaptureUIObject.SetActive (false);

		pldObject = GameObject.FindGameObjectWithTag ("PLD");

		playerAnimations = GetComponent<Animator> ();

		// All effects start off. NightVisionControl turns them on only while nightVision is set.
		bloom.enabled = false;
		pldUI.alpha = 0;
		colorCorrection.enabled = false;
		noise.enabled = false;

		pointMarkers = GameObject.FindGameObjectsWithTag ("Point_Marker");

		masterLight.light.intensity = originalLightIntensity;

		transition = GameObject.FindGameObjectWithTag ("Transition").GetComponent<Transition> ();

		Screen.lockCursor = true;

		flareTooltips = GameObject.FindGameObjectsWithTag ("flare_tooltip");
		// Tooltips stay hidden until the player stands in a flare pickup trigger.
		foreach (GameObject flareTooltip in flareTooltips) {
			flareTooltip.SetActive (false);
		}

		if (!DebugViewSpawns) {
			foreach (GameObject spawnPoint in spawnPoints) {
				spawnPoint.renderer.enabled = false;
			}
		}

	}
	
	// Update is called once per frame
	void Update ()
	{
		// True only when every entry of the four-element array is true.
		playerWin = capturedPoints.All (b => b);
		if (playerWin == true) {
			winTimer += Time.deltaTime;
			// Each frame closes part of the gap to zero. At 60 fps the factor is about 0.05.
			masterPlayerUI.alpha = Mathf.Lerp(masterPlayerUI.alpha, 0, Time.deltaTime * 3f);
			// The lock makes the fade request happen once, not every frame of the win.
			if(!winFXlock)
			{
				winFXlock = true;
				transition.fadeOut = true;
				//we win!
			}

			if(enemy != null) //kill off an enemy if they are in the scene
				Destroy(enemy);

			if(winTimer >= 2f)
				Application.LoadLevel ("Winning_Scene");
		}

		// Death sequence: the fade starts at 3.5 seconds, the volume drops from 8.5 seconds, and
		// the death scene loads at 10.5 seconds.
		if (pc.isDead == true) 
		{
			masterCaptureUIObject.SetActive(false);
			deathTimer += Time.deltaTime;
			if(deathTimer >= 3.5f)
			{
				GameObject.FindGameObjectWithTag ("Transition").GetComponent<Transition> ().fadeOut = true;
				masterPlayerUI.alpha = Mathf.Lerp(masterPlayerUI.alpha, 0, Time.deltaTime * 3f);
			}

			if(deathTimer >= 8.5f)
			{
				// The volume drops per frame, not per second. Starting from 1, it reaches 0 after
				// 20 frames.
				audio.volume -= 0.05f;
			}

			if(deathTimer >= 10.5f)
				Application.LoadLevel ("Death_Screen");
		}

		// With no enemy, enemyDistance keeps its last value.
		if (enemy != null) {
			enemyDistance = Vector3.Distance(enemy.transform.position, this.gameObject.transform.position);
		}

		// This runs before NightVisionControl, so the saturation target and bloom values are
		// current when the effects lerp toward them.
		PLDVisionMod ();
		NightVisionControl ();
		playerAnimations.SetBool ("sprinting", sprinting);

		//flare fx
		if (flareFX == true) {
			// Once flareFX is set, the whiteout shows for one second, then the flag and timer
			// reset.
			flareTimer += Time.deltaTime;
			if (flareTimer >= 1.0f) {
				flareTimer = 0;
				flareFX = false;
				flareWhiteout.SetActive (false);
			} else {
				flareWhiteout.SetActive (true);
			}
		}

		// Only exactly one gives the singular. For example, 0 shows "0 FLARES".
		if (pc.flareCount != 1) {
			flareCountLabel.text = pc.flareCount.ToString () + " FLARES";
		} else {
			flareCountLabel.text = pc.flareCount.ToString () + " FLARE";
		}
	}

	void NightVisionControl ()
	{
		pldObject.GetComponent<Animator> ().SetBool ("usePLD", nightVision);
		// Looked up again every frame, so bloom lights added or removed at runtime are picked up.
		GameObject[] bloomLights = GameObject.FindGameObjectsWithTag ("BloomLight");
		// Shows the raw binary form of the current UTC time, not a readable clock.
		timeLabel.text = "T: " + System.DateTime.UtcNow.ToBinary ().ToString ();

		if (nightVision) {
			pldDelay += Time.deltaTime;
			if (pldDelay >= 0.5f) {
				if (!audioLock) {
					audioLock = true;
					secondarySounds.audio.PlayOneShot(pldSound);
				}
				RayCheck();
				Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, zoomFOV, Time.deltaTime * 5);
				pldObject.SetActive (false);
				bloom.enabled = true;
				colorCorrection.enabled = true;
				noise.enabled = true;
				colorCorrection.saturation = Mathf.Lerp (colorCorrection.saturation, maximumColorSaturation, Time.deltaTime * 3.0f); //increase colour saturation to match power of PLD
				// Eases the ambient light toward 0.4, about 5% of the gap per frame at 60 fps.
				masterLight.intensity = Mathf.Lerp (masterLight.intensity, 0.4f, Time.deltaTime * 3.0f); //reduce ambient light to acount for LED emission
				pldUI.alpha = 1f;

				foreach (GameObject bloomLight in bloomLights) {
					if (bloomLight != null) {
						// A Light is added if the object lacks one. Its intensity moves toward 1
						// by enemyDistance/10000 of the gap. At 500 units that is 0.05 per frame,
						// and from 10000 units on it jumps straight to 1.
						NGUITools.AddMissingComponent<Light> (bloomLight).intensity = Mathf.Lerp (bloomLight.GetComponent<Light> ().intensity, 1, enemyDistance/10000);
					}
				}

				foreach (GameObject pointMarker in pointMarkers) {
					pointMarker.SetActive (true);
				}
			}
		}

		if (!nightVision) {
			pldDelay = 0;
			audioLock = false;
			// Field of view snaps back at once, while switching on zooms in gradually.
			Camera.main.fieldOfView = stdFOV;
			// An enabled colour correction marks the effects as on, so the restore runs once per
			// switch-off rather than every frame.
			if (colorCorrection.enabled == true) {

				rayHitEnemy = false;
				pldObject.SetActive (true);
				bloom.enabled = false;
				colorCorrection.saturation = 0;
				colorCorrection.enabled = false;
				noise.enabled = false;
				masterLight.intensity = originalLightIntensity;
				pldUI.alpha = 0;
			}

			foreach (GameObject bloomLight in bloomLights) {
				if (bloomLight != null) {
					NGUITools.AddMissingComponent<Light> (bloomLight).intensity = 0;
				}
			}

			foreach (GameObject pointMarker in pointMarkers) {
				pointMarker.SetActive (false);
			}
		}
	}

	void OnTriggerStay (Collider other)
	{
		// Capturing only works while alive. The flare tooltip check below runs either way.
		if (pc.isDead == false) {
			//capture points
			switch (other.gameObject.tag) {
			// Below 100, progress grows by deltaTime times the rate, the label turns yellow, and
			// the bar scales to the fraction (50 gives 0.5). At 100 or more, progress is clamped.
			// The first time only, the point counts as captured, the rate drops by 2, spawnChance
			// rises by 25 and timeBetweenSpanws falls by 5.
			case "A_Point":
				if (captureStatus [0] < 100.0f) {
					captureStatus [0] += Time.deltaTime * pointCaptureRate;
					capturePointLabels [0].color = Color.yellow;
					masterCaptureUIObject.SetActive (true);
					pointStatusBar.transform.localScale = new Vector3 (captureStatus [0] / 100, 1, 1);
				} else {
					capturedPointLabel.SetActive (true);
					captureStatus [0] = 100.0f;
					if (capturedPoints [0] == false) {
						capturedPoints [0] = true;
						pointCaptureRate -= 2;
						ae.spawnChance += 25;
						ae.timeBetweenSpanws -= 5;
					}
					masterCaptureUIObject.SetActive (false);
					capturePointLabels [0].color = Color.green;
				}
				break;

		// Same steps as A_Point, using index 1.
		case "B_Point":
			if (captureStatus [1] < 100.0f) {
				captureStatus [1] += Time.deltaTime * pointCaptureRate;
				capturePointLabels [1].color = Color.yellow;
				masterCaptureUIObject.SetActive (true);
				pointStatusBar.transform.localScale = new Vector3 (captureStatus [1] / 100, 1, 1);
			} else {
				capturedPointLabel.SetActive (true);
				captureStatus [1] = 100.0f;
				if (capturedPoints [1] == false) {
					capturedPoints [1] = true;
					pointCaptureRate -= 2;
					ae.spawnChance += 25;
					ae.timeBetweenSpanws -= 5;
				}
				masterCaptureUIObject.SetActive (false);
				capturePointLabels [1].color = Color.green;
			}
			break;

		// Same steps as A_Point, using index 2.
		case "C_Point":
			if (captureStatus [2] < 100.0f) {
				captureStatus [2] += Time.deltaTime * pointCaptureRate;
				capturePointLabels [2].color = Color.yellow;
				masterCaptureUIObject.SetActive (true);
				pointStatusBar.transform.localScale = new Vector3 (captureStatus [2] / 100, 1, 1);
			} else {
				capturedPointLabel.SetActive (true);
				captureStatus [2] = 100.0f;
				if (capturedPoints [2] == false) {
					capturedPoints [2] = true;
					pointCaptureRate -= 2;
					ae.spawnChance += 25;
					ae.timeBetweenSpanws -= 5;
				}
				masterCaptureUIObject.SetActive (false);
				capturePointLabels [2].color = Color.green;
			}
			break;

		// Same steps as A_Point, using index 3.
		case "D_Point":
			if (captureStatus [3] < 100.0f) {
				captureStatus [3] += Time.deltaTime * pointCaptureRate;
				capturePointLabels [3].color = Color.yellow;
				masterCaptureUIObject.SetActive (true);
				pointStatusBar.transform.localScale = new Vector3 (captureStatus [3] / 100, 1, 1);
			} else {
				capturedPointLabel.SetActive (true);
				captureStatus [3] = 100.0f;

				if (capturedPoints [3] == false) {
					capturedPoints [3] = true;
					pointCaptureRate -= 2;
					ae.spawnChance += 25;
					ae.timeBetweenSpanws -= 5;
				}
				masterCaptureUIObject.SetActive (false);
				capturePointLabels [3].color = Color.green;
			}
			break;

		default:
			break;
		}

		}
		if(other.collider.tag == "flare_Pickup")
		{
			foreach(GameObject flareTooltip in flareTooltips)
			{
				if(flareTooltip != null)
				{
					flareTooltip.SetActive(true);
				}
			}
		}


	}

	void OnTriggerExit (Collider other)
	{
		// Leaving a point before it is complete drops its progress to 0 and turns its label red. A
		// finished point keeps 100 and its colour.
		switch (other.gameObject.tag) {
		case "A_Point":
			if (captureStatus [0] < 100.0f) {
				capturePointLabels [0].color = Color.red;
				captureStatus [0] = 0.0f;
			}
			masterCaptureUIObject.SetActive (false);
			capturedPointLabel.SetActive (false);
			break;

		case "B_Point":
			if (captureStatus [1] < 100.0f) {
				capturePointLabels [1].color = Color.red;
				captureStatus [1] = 0.0f;
			}
			masterCaptureUIObject.SetActive (false);
			capturedPointLabel.SetActive (false);
			break;

		case "C_Point":
			if (captureStatus [2] < 100.0f) {
				capturePointLabels [2].color = Color.red;
				captureStatus [2] = 0.0f;
			}
			masterCaptureUIObject.SetActive (false);
			capturedPointLabel.SetActive (false);
			break;

		case "D_Point":
			if (captureStatus [3] < 100.0f) {
				capturePointLabels [3].color = Color.red;
				captureStatus [3] = 0.0f;
			}
			masterCaptureUIObject.SetActive (false);
			capturedPointLabel.SetActive (false);
			break;

		default:
			break;
		}

		if(other.collider.tag == "flare_Pickup")
		{
			foreach(GameObject flareTooltip in flareTooltips)
			{
				if(flareTooltip != null)
				{
					flareTooltip.SetActive(false);
				}
			}
		}
	}

	void RayCheck ()
	{
		RaycastHit hit;
		// Casts from the camera along its view direction, up to 1000 units.
		Ray lockRay = new Ray (Camera.main.transform.position, Camera.main.transform.forward);
		if (Physics.Raycast (lockRay, out hit, 1000f)) {
			//display range to hit
			if (enemy == null) {
				// The distance is cast to int, so 12.7 shows as "RNG: 12M". While an enemy exists
				// the label shows "..." instead.
				rangeLabel.text = "RNG: " + ((int)hit.distance).ToString () + "M";
			} else {
				rangeLabel.text = "...";
			}
			if (hit.collider.gameObject.tag == "Enemy") {
				rayHitEnemy = true;
			} else {
				rayHitEnemy = false;
			}
		} else {
			// On a miss the label changes only when no enemy exists, and rayHitEnemy is always
			// cleared.
			if (enemy == null) {
				rangeLabel.text = "RNG: ???";
			}
			rayHitEnemy = false;
		}
	}

	/// <summary>
	/// Only turns the damage overlay on. Nothing in this class turns it off.
	/// </summary>
	public void PlayerDmgFX ()
	{
		//flicker the whole screen red
		playerDMG.SetActive (true);
	}

	void PLDVisionMod ()
	{
		if (enemy != null && pc.isDead == false) {
			// With a live enemy, saturation is distance/500 clamped to 0 to 5, so 1000 units gives
			// 2.
			maximumColorSaturation = Mathf.Clamp (enemyDistance / 500f, 0, 5);
			// Mathf.Lerp clamps t, so intensity goes from 10 at distance 0 to 0.5 at 500 or more.
			bloom.bloomIntensity = Mathf.Lerp (maximumBloomIntensity, normalBloomIntensity, enemyDistance/500f );
			// Threshold goes from 0 at distance 0 to 0.5 at 100 or more. At 50 units it is 0.25.
			bloom.bloomThreshhold = Mathf.Lerp(0, normalBloomThresh, enemyDistance/100f);
		} else {
			maximumColorSaturation = 5;
			bloom.bloomIntensity = normalBloomIntensity;
			bloom.bloomThreshhold = normalBloomThresh;
		}
	}
}
