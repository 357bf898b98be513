/*
 * Turns this object toward a target every frame, optionally the Player-tagged object found at
 * start, and can scale it with distance.
 */
using UnityEngine;

public class FaceTarget : MonoBehaviour 
{
	public bool lookAtPlayer;
	public Transform target;

	public float maxScaleSize;
	public bool scaleOverDistance = true;

	void Start () 
	{
		if(lookAtPlayer == true)
		{
			target = GameObject.FindGameObjectWithTag("Player").transform;
		}
	}
	
	void Update () 
	{
		if (target != null)
		{
			this.gameObject.transform.LookAt(target);
			
			if(scaleOverDistance)
			{
				// Distance is divided by 50 and clamped from 8 up to maxScaleSize; 1000 units away
				// gives 20, and the negative X mirrors the object.
				var scale = Mathf.Clamp((Vector3.Distance(this.gameObject.transform.position, target.position)/50), 8, maxScaleSize);
				this.gameObject.transform.localScale = new Vector3(-scale, scale, scale);
			}
		}
	}
}
