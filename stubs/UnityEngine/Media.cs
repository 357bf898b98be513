// Stand-in for the Unity engine's camera, lights, sound, particles, animation and GUI textures. Nothing
// is drawn or heard: each keeps the state that src/ sets, and AudioSource records the clips it starts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum DepthTextureMode
	{
		None, Depth, DepthNormals
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public DepthTextureMode depthTextureMode;

		public static Camera main => GameObject.FindGameObjectsWithTag ("MainCamera").Select (o => o.GetComponent<Camera> ()).FirstOrDefault (c => c != null && c.enabled);

		// x and y run 0..1 across the view, z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint (Vector3 position)
		{
			var p = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			var tan = MathF.Tan (fieldOfView * Mathf.Deg2Rad / 2);
			var aspect = (float)Screen.width / Screen.height;
			return new Vector3 (0.5f + p.x / (p.z * tan * aspect) / 2, 0.5f + p.y / (p.z * tan) / 2, p.z);
		}
	}

	public class AudioClip : Object
	{
		public AudioClip (string name)
		{
			this.name = name;
		}
	}

	public class AudioSource : Behaviour
	{
		// The names of the clips started since the host last cleared it.
		public static readonly List<string> sounded = new List<string> ();

		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
			PlayOneShot (clip);
		}

		public void Stop () => isPlaying = false;

		public void PlayOneShot (AudioClip clip)
		{
			if (clip != null)
				sounded.Add (clip.name);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play () => isPlaying = true;
		public void Stop () => isPlaying = false;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value) => bools[name] = value;
		public bool GetBool (string name) => bools.TryGetValue (name, out var value) && value;
	}

	public class GUITexture : Behaviour
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}
}
