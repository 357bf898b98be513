/*
 * Handles the player's input and death each frame: sprinting and night vision rewrite the
 * CharacterMotor speed limits, F throws a flare and despawns the current enemy, and E collects
 * flare pickups. It shares flags with PlayerVisuals and receives enemyReference and isDead from
 * EnemyAI. Start must record the motor's original speeds before any change is made. Once isDead is
 * set, DeathFX runs every frame, first turning the player toward the enemy, then throwing the body
 * with physics.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour 
{
	[HideInInspector]
	public GameObject secondarySound;
	public AudioClip pickupFlare;
	public AudioClip deathSound;
	public AudioClip monsterHit;

	private PlayerVisuals visuals;
	public PhysicMaterial playerPM;
	private MouseLook mouseLook;
	private CharacterMotor chMotor;
	private FPSInputController fpsInput;
	public float sprintSpeedMod;
	/// <summary>
	/// Divides the original speeds while night vision is held; 2 halves each limit, and the default
	/// 1 leaves them unchanged.
	/// </summary>
	public float slowedSpeedMod = 1;
	/// <summary>
	/// Baselines from Start; each speed change is computed from these, so changes never compound
	/// across frames.
	/// </summary>
	private float originalFSpeed;
	private float originalBSpeed;
	private float originalSSpeed;

	public bool isDead;
	public GameObject enemyReference;
	public GameObject flare;
	public int flareCount;
	
	private HUDFPS debugFPS;

	private bool isSprinting;
	private float deathTimer;
	private bool firedDeathFX;
	private bool firedEnemyHit;

	void Awake()
	{
		// Requires a HUDFPS on this object; the counter stays hidden until F1 toggles it.
		debugFPS = this.gameObject.GetComponent<HUDFPS>();
		debugFPS.enabled = false;
	}

	void Start () 
	{
		visuals = this.GetComponent<PlayerVisuals>();
		chMotor = this.GetComponent<CharacterMotor>();
		mouseLook = this.GetComponent<MouseLook>();
		fpsInput = this.GetComponent<FPSInputController>();

		originalFSpeed = chMotor.movement.maxForwardSpeed;
		originalBSpeed = chMotor.movement.maxBackwardsSpeed;
		originalSSpeed = chMotor.movement.maxSidewaysSpeed;
	}
	
	void Update () 
	{
		// Movement, night vision and flares only work while alive and not yet won; the keys
		// further down run in every state.
		if(isDead == false && visuals.playerWin == false)
		{
			// Will determine if we have pressed the correct input commands to allow sprinting
			Sprinting();

			// Holding the right mouse button turns on the night vision and slows us down
			if(Input.GetKey(KeyCode.Mouse1))
			{
				visuals.nightVision = true;
				// Runs after Sprinting, so holding the right mouse button overrides any sprint
				// speed with the slowed values.
				ToggleSpeed(true);
			}
			else
			{
				visuals.nightVision = false;
				ToggleSpeed(false);
			}

			// Fires off a flare if we have at least 1 flare in our inventory, the 'F' key is pressed.
			// Also despawns the enemy.
			if(Input.GetKeyDown(KeyCode.F) && flareCount > 0)
			{
				// No enemy may be spawned or it may already be destroyed, so the flare only
				// despawns one that exists.
				if(enemyReference != null)
				{
					enemyReference.GetComponent<EnemyAI>().DestroySelf();
				}

				flareCount--;
				visuals.flareFX = true;
				// The flare starts at the camera, is pushed forward and spun, and is removed after
				// 30 seconds.
				var flareRef = Instantiate(flare, Camera.main.transform.position, Quaternion.identity) as GameObject;
				flareRef.rigidbody.AddForce(this.gameObject.transform.forward * 500);
				flareRef.rigidbody.AddTorque(Vector3.right * 30);
				Destroy(flareRef, 30);
			}
		}

		if(isDead)
		{
			DeathFX();
		}

		if(Input.GetKeyDown(KeyCode.Home))
		{
			Application.LoadLevel(Application.loadedLevel);
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}

		if(Input.GetKeyDown(KeyCode.F1))
		{
			debugFPS.enabled = !debugFPS.enabled;
		}

		if(visuals.playerWin)
		{
			mouseLook.enabled = false;
			chMotor.canControl = false;
			chMotor.enabled = false;
			fpsInput.enabled = false;
			visuals.nightVision = false;
			visuals.sprinting = false;
		}
	}
	
	// Will determine if we have pressed the correct input commands to allow sprinting
	void Sprinting()
	{
		// The sprint flag needs Shift and W without night vision, but the speed change below needs
		// only Shift, so Shift+A raises sideways speed while sprinting stays false.
		if(Input.GetKey(KeyCode.Mouse1) == false && Input.GetKey(KeyCode.LeftShift) == true && Input.GetKey(KeyCode.W) == true)
		{
			visuals.sprinting = true;
		}
		else
		{
			visuals.sprinting = false;
		}

		// Sets the movement speed while the sprint key is held
		if(Input.GetKey(KeyCode.LeftShift))
		{
			chMotor.movement.maxForwardSpeed = sprintSpeedMod;
			chMotor.movement.maxSidewaysSpeed = sprintSpeedMod;
			isSprinting = true;
		}
		else
		{
			chMotor.movement.maxForwardSpeed = originalFSpeed;
			chMotor.movement.maxSidewaysSpeed = originalSSpeed;
			isSprinting = false;
		}
	}

	// Toggles the max speed values for when we press/depress the sprint or sneak keys, as well as toggles jumping for sneaking
	void ToggleSpeed(bool isSlow)
	{
		if(isSlow)
		{
			chMotor.movement.maxForwardSpeed = originalFSpeed / slowedSpeedMod;
			chMotor.movement.maxBackwardsSpeed = originalBSpeed / slowedSpeedMod;
			chMotor.movement.maxSidewaysSpeed = originalSSpeed / slowedSpeedMod;
			chMotor.jumping.enabled = false;
		}
		else if(isSprinting == false)
		{
			chMotor.movement.maxForwardSpeed = originalFSpeed;
			chMotor.movement.maxBackwardsSpeed = originalBSpeed;
			chMotor.movement.maxSidewaysSpeed = originalSSpeed;
			chMotor.jumping.enabled = true;
		}
		else if(isSprinting == true)
		{
			// While sprinting and not slowed, only jumping is restored so the sprint speeds set
			// earlier are kept.
			chMotor.jumping.enabled = true;
		}
	}

	public void DeathFX()
	{
		// Without an enemy, DeathFX does nothing and deathTimer stops advancing.
		if(enemyReference != null)
		{
			deathTimer += Time.deltaTime;

			// The hit sound plays once per death because firedEnemyHit stays set.
			if(firedEnemyHit == false)
			{
				audio.volume = 1;
				firedEnemyHit = true;
				audio.PlayOneShot(monsterHit);
			}

			mouseLook.enabled = false;
			chMotor.canControl = false;
			chMotor.enabled = false;
			fpsInput.enabled = false;
			visuals.nightVision = false;
			visuals.sprinting = false;
			this.gameObject.GetComponent<Walking>().enabled = false;

			// For the first half second the player turns toward the enemy; after that a one-time
			// physics launch runs.
			if(deathTimer >= 0.5f)
			{
				if(firedDeathFX == false)
				{
					audio.PlayOneShot(deathSound);
				
					// Gives camera look back to the player after the turn phase below disabled it.
					Camera.main.GetComponent<MouseLook>().enabled = true;

					GameObject pldObject = GameObject.FindGameObjectWithTag("PLD");
					pldObject.GetComponent<Animator>().enabled = false;

					pldObject.AddComponent<BoxCollider>();
					pldObject.AddComponent<Rigidbody>();
					pldObject.rigidbody.AddForce(Vector3.up * 10);
					pldObject.rigidbody.AddForce(Vector3.left * 100);
					
					BoxCollider bodyCollider = this.gameObject.AddComponent<BoxCollider>();
					visuals.PlayerDmgFX();
					
					bodyCollider.size = new Vector3(0.5f, 2f, 0.5f);
					this.gameObject.AddComponent<Rigidbody>();
					
					this.rigidbody.AddForce(Vector3.up * 150);
					this.rigidbody.AddTorque(Vector3.left * 150);
					this.rigidbody.AddTorque(Vector3.back * 150);
					this.rigidbody.AddForce(Vector3.left * 50);
				
					firedDeathFX = true;
				}
			}
			else
			{
				// Slerp by deltaTime times 5 covers a fraction of the remaining angle each frame,
				// easing toward the enemy.
				var deathRotation = Quaternion.LookRotation(enemyReference.transform.position - this.gameObject.transform.position);
				this.gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, deathRotation ,Time.deltaTime * 5);
				Camera.main.GetComponent<MouseLook>().enabled = false;
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, deathRotation ,Time.deltaTime * 5);
			}
		}
	}

	// When we are over the flare item, we press the 'E' key to pickup a flare
	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.tag == "flare_Pickup" && Input.GetKeyDown(KeyCode.E))
		{
			// Each press inside the trigger adds one flare, and the pickup is destroyed so it
			// can't be collected twice.
			flareCount++;

			secondarySound.audio.PlayOneShot(pickupFlare);

			foreach(GameObject tooltip in visuals.flareTooltips)
			{
				if(tooltip != null)
				{
					tooltip.SetActive(false);
				}
			}

			Destroy(other.gameObject);
		}
	}
}
