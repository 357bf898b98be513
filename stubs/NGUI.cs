// Stand-in for the NGUI interface library: the widgets' state only, nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;
}

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float alpha = 1;
}

public class UITexture : MonoBehaviour
{
}

public static class NGUITools
{
	// The object's T, added where it has none.
	public static T AddMissingComponent<T> (GameObject go) where T : Component, new()
	{
		var c = go.GetComponent<T> ();
		return c != null ? c : go.AddComponent<T> ();
	}
}
