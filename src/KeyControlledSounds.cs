/*
 * Adds an AudioSource if missing, then plays the clip once per press of the chosen key.
 */
using UnityEngine;

public class KeyControlledSounds : MonoBehaviour 
{
	public KeyCode keyToPress;
	public AudioClip audioClip;
	
	private float timer;

	void Start () 
	{
		NGUITools.AddMissingComponent<AudioSource>(this.gameObject);
	}	

	void Update ()
	{
		if(Input.GetKeyDown(keyToPress))
		{
			audio.PlayOneShot(audioClip);
		}
	}
}
