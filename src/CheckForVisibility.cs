/*
 * Each frame, sets inFrustum when this object's position lies strictly inside the main camera's
 * viewport and in front of it.
 */
using UnityEngine;

public class CheckForVisibility : MonoBehaviour 
{
	public bool inFrustum;

	void Update () 
	{
		var screenPosition = Camera.main.WorldToViewportPoint(this.gameObject.transform.position);

		if(screenPosition.x > 0 && screenPosition.x < 1 && screenPosition.y > 0 && screenPosition.y < 1 && screenPosition.z > 0)
		{
			inFrustum = true;
		}
		else
		{
			inFrustum = false;
		}
	}
}
