using UnityEngine;

public class Flares : MonoBehaviour 
{
	public ParticleSystem flare;
	private float startTime;
	public float lifeTime = 20;

	// Use this for initialization
	void Start () 
	{
		// Starts dark and silent until F is pressed.
		flare.particleSystem.Stop();
		audio.Stop();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.F)) 
		{
			startTime = Time.time;
			flare.particleSystem.Play();
			audio.Play();
		}

		// startTime is 0 before any press, so an unlit flare is also destroyed after lifeTime
		// seconds of play.
		if(Time.time >= startTime + lifeTime)
		{
			flare.particleSystem.Stop();
			audio.Stop();
			Destroy(this.gameObject);
		}
	}
}
