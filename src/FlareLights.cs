using UnityEngine;

public class FlareLights : MonoBehaviour 
{
	public Light flareLight;
	private float startTime;
	public float lifeTime = 20;

	// Use this for initialization
	void Start () 
	{
		flareLight = GetComponent<Light>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each F press relights and restarts the timer, with no flare count check here.
		if(Input.GetKeyDown(KeyCode.F)) 
		{
			startTime = Time.time;
			flareLight.enabled = true;
		}

		// startTime is 0 before any press, so after lifeTime seconds of play the light is forced
		// off.
		if(Time.time >= startTime + lifeTime)
		{
			flareLight.enabled = false;
		}
	}
}
