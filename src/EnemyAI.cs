using UnityEngine;

public class EnemyAI : MonoBehaviour 
{
	public CheckForVisibility visCheck;

	public float movementTime;

	[HideInInspector]
	public bool beginCloseIn;

	private AmbientEnemy enemyController;

	private PlayerController pc;
	private PlayerVisuals pv;
	private GameObject player;
	private bool spotted;

	private float distanceToPlayer;

	public GameObject lockonVisual;

	private float spotDelay;
	private float timer;

	private GameObject lockonInstance;

	void Start () 
	{
		player = GameObject.FindGameObjectWithTag("Player");

		pv = player.GetComponent<PlayerVisuals>();
		pc = player.GetComponent<PlayerController>();

		enemyController = GameObject.FindGameObjectWithTag("EnemyController").GetComponent<AmbientEnemy>();

		// Registers itself so flares and the death sequence can reach this enemy.
		pc.enemyReference = this.gameObject;
		pv.enemy = this.gameObject;
	}

	void Update () 
	{
		distanceToPlayer = Vector3.Distance(this.gameObject.transform.position, player.transform.position);
		
		// Locks our Y position to the ground
		this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, 0, this.gameObject.transform.position.z); 
		
		// To avoid teleporting in the players' view, we only move if we aren't already close to the player,
		// we aren't on screen, and the timer is above the movement delay
		if(beginCloseIn == false)
		{
			timer += Time.deltaTime;
			// The timer is not reset while on screen, so the move happens on the first unseen
			// frame once the delay has passed.
			if(timer >= movementTime && visCheck.inFrustum == false)
			{
				enemyController.MoveEnemy();
				timer = 0;
			}
		}
		
		/* To spot us, the enemy must be visible on the screen and we must clearly see it based on the raycast from the player.
		   We delay the spotting aspect incase the player is only spotting the edge of the model, and we spawn a reticle that
		   shows that we have been spotted */
		if(visCheck.inFrustum == true && pv.rayHitEnemy)
		{
			spotDelay += Time.deltaTime;
			
			// The enemy must be seen for 0.2 s without a break; any frame without a hit resets the
			// delay.
			if (spotDelay >= 0.2f)
			{
				spotted = true;

				if(lockonInstance == null)
				{
					lockonInstance = Instantiate(lockonVisual, this.gameObject.transform.position, Quaternion.identity) as GameObject;
				}
			}
		}
		else
		{
			spotDelay = 0;
		}

		// If we're close and the enemy is off screen, we close in and kill the player
		if(beginCloseIn == true && visCheck.inFrustum == false && pc.isDead == false)
		{
			// Closes in at 20 units per second, only while off screen.
			this.gameObject.transform.position = Vector3.MoveTowards(transform.position, player.transform.position, Time.deltaTime * 20);
		}

		// If the enemy gets to the player we kill the player
		if(distanceToPlayer <= 7)
		{
			pc.isDead = true;
		}
		
		// Once spotted, if the player turns off the nightvision, the monster will self destroy;
		// the death sequence turns it off too, and still needs the monster
		if(spotted == true && pv.nightVision == false && pc.isDead == false)
		{
			DestroySelf();
		}

		RaycastHit hit;

		var ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);

		// We send a ray from the camera, and if it doesn't hit the player and the distance is 300 or greater, we move the enemy closer
		if(Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider.gameObject.tag != "Player" && distanceToPlayer >= 300)
		{
			enemyController.MoveEnemy();
		}
	}

	public void DestroySelf()
	{
		// Clears the flag so AmbientEnemy can roll for a new spawn.
		enemyController.isEnemyActive = false;

		if(lockonInstance != null)
		{
			Destroy(lockonInstance);
		}

		Destroy(this.gameObject);
	}
}
