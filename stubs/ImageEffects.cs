// Stand-ins for the image effect scripts and the FPS counter: their settings only, nothing is drawn.
using UnityEngine;

public class Bloom : MonoBehaviour
{
	public float bloomIntensity = 0.5f;
	public float bloomThreshhold = 0.5f;
}

public class ColorCorrectionCurves : MonoBehaviour
{
	public float saturation = 1;
}

public class NoiseAndGrain : MonoBehaviour
{
}

public class HUDFPS : MonoBehaviour
{
}
