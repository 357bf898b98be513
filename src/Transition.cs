/*
 * Fades a GUITexture overlay. Start sets it to fadeInColor, then each frame its alpha eases toward
 * 0, or toward 1 once another script sets fadeOut. fadeSpeed scales the per-frame lerp factor.
 */
using UnityEngine;

public class Transition : MonoBehaviour
{
	public Color fadeInColor;
	public float fadeSpeed;

	public bool fadeOut;

	private GUITexture gt;

	// Use this for initialization
	void Start ()
	{
		gt = gameObject.GetComponent<GUITexture> ();
		gt.color = fadeInColor;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (fadeOut == false) {
			gt.color = Color.Lerp (gt.color, new Color (gt.color.r, gt.color.g, gt.color.b, 0), Time.deltaTime * fadeSpeed);
		}
		if (fadeOut == true) {
			gt.color = Color.Lerp (gt.color, new Color (gt.color.r, gt.color.g, gt.color.b, 1), Time.deltaTime * fadeSpeed);
		}
	}
}
