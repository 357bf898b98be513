using UnityEngine;
using System.Linq;

/// <summary>
/// Spawns one enemy at a time at the spawn point furthest from the player once any point is
/// captured, and moves it closer when EnemyAI asks.
/// </summary>
public class AmbientEnemy : MonoBehaviour 
{
	public GameObject enemyModel;

	public float timeBetweenSpanws;
	public float spawnChance;

	public bool isEnemyActive;

	private PlayerVisuals pv;
	private GameObject player;
	
	private int pointsCaptured;

	private bool readyToSpawn;

	private GameObject[] spawnLocations;
	private GameObject furthestSpawnToPlayer;
	private GameObject enemyReference;

	private float spawnTimer;

	private int rollSpawn;

	void Start () 
	{
		Random.seed = (int)System.DateTime.Now.ToBinary();

		spawnLocations = GameObject.FindGameObjectsWithTag("EnemySpawn");

		pv = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerVisuals>();
		player = GameObject.FindGameObjectWithTag("Player");

		SpawnDistances();
	}

	void Update () 
	{
		// Nothing happens until at least one entry of pv.capturedPoints is true and the scene has
		// objects tagged "EnemySpawn".
		if(spawnLocations.Length != 0 && pv.capturedPoints.Contains(true))
		{
			EnemySpawn();
		}
	}

	// Controller for spawning an enemy if we roll under the spawn chance in a cycle
	void EnemySpawn()
	{
		spawnTimer += Time.deltaTime;

		// While an enemy is active the timer keeps growing, so a new roll happens on the first
		// frame after the enemy is cleared.
		if(spawnTimer >= timeBetweenSpanws && isEnemyActive == false)
		{
			// The int overload excludes the upper bound, so the roll is 0 to 99; a spawnChance of
			// 25 gives a 25% chance per cycle.
			rollSpawn = Random.Range(0, 100);

			if(rollSpawn < spawnChance)
			{
				SpawnDistances();

				isEnemyActive = true;

				/* Spawns our enemy at the spawn point furthest away from the player, mirrored on Z if that point is inside the frustum of the camera */
				var spawnPosition = furthestSpawnToPlayer.transform.position;

				if(CheckForVisibility(spawnPosition))
				{
					// Negating Z reflects the point across the world Z = 0 plane, not around the
					// player.
					enemyReference = Instantiate(enemyModel, new Vector3(spawnPosition.x, spawnPosition.y, -spawnPosition.z), Quaternion.identity) as GameObject;
				}
				else
				{
					enemyReference = Instantiate(enemyModel, spawnPosition, Quaternion.identity) as GameObject;
				}	
			}
			// Reset after failed rolls as well, so each miss waits a full interval.
			spawnTimer = 0;	
		}
	}

	// Finds which spawn point is furthest from the player
	void SpawnDistances()
	{
		foreach (var spawnPoint in spawnLocations)
		{
			// The result carries over between calls; only the first call seeds it with the first
			// spawn point.
			if(furthestSpawnToPlayer == null)
			{
				furthestSpawnToPlayer = spawnPoint;
			}
			
			if(Vector3.Distance(player.transform.position, spawnPoint.transform.position) > Vector3.Distance(player.transform.position, furthestSpawnToPlayer.transform.position))
			{
				furthestSpawnToPlayer = spawnPoint;
			}
		}
	}

	/* To move the Enemy, we find the midpoint between the enemy and the player,
	   and if the target point is within the frustum of the camera, we adjust the 
	   position to stay out of sight*/
	public void MoveEnemy()
	{
		SpawnDistances();

		var targetPoint = Midpoint(enemyReference.transform.position, player.transform.position);

		if(CheckForVisibility(targetPoint))
		{
			enemyReference.transform.position = new Vector3(targetPoint.x, targetPoint.y, -targetPoint.z);
		}
		else
		{
			enemyReference.transform.position = targetPoint;
		}

		// We begin to close in if we are less than 50 meters away from the player
		if(Vector3.Distance(enemyReference.transform.position, player.transform.position) < 50.0f)
		{
			enemyReference.GetComponent<EnemyAI>().beginCloseIn = true;
		}
		else
		{
			enemyReference.GetComponent<EnemyAI>().beginCloseIn = false;
		}
	}

	// Determines if we can see the target point from our camera
	bool CheckForVisibility(Vector3 targetPoint)
	{
		var screenPoint = Camera.main.WorldToViewportPoint(targetPoint);

		// Viewport x and y run 0 to 1 across the screen, and z > 0 keeps out points behind the
		// camera.
		if(screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1 && screenPoint.z > 0)
		{
			return true;
		}
		
		return false;
	}

	// Calculates the midpoint between two vectors
	Vector3 Midpoint(Vector3 v1, Vector3 v2)
	{
		// Halfway point: an enemy 200 m away ends up 100 m away after one move.
		return Vector3.Lerp(v1, v2, 0.5f);
	}
}
