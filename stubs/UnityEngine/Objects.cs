// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour
// and Transform. Scene objects live in Engine.objects; see Engine.cs for the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object equals null, as in the engine.
		static bool Gone (Object o) => o is null || o.destroyed;
		public static bool operator == (Object a, Object b) => ReferenceEquals (a, b) || Gone (a) && Gone (b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object o) => o is Object other && this == other;
		public override int GetHashCode () => base.GetHashCode ();

		public static void Destroy (Object obj, float t = 0)
		{
			Engine.doomed.Add ((obj, Time.time + t));
		}

		// Copies a GameObject and its components; a field that refers to the original or one of its
		// components refers to the copy's.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied in this stub; any other original throws
			// InvalidCastException, while Unity copies a component's object and returns the copied
			// component.
			var source = (GameObject)original;
			var copy = new GameObject (source.name + "(Clone)") { tag = source.tag };
			var map = new Dictionary<object, object> { [source] = copy };
			copy.components = source.components.Select (c => map[c] = c.Copy ()).Cast<Component> ().ToList ();
			foreach (var c in copy.components)
			{
				for (var t = c.GetType (); t != typeof (Object); t = t.BaseType)
				{
					foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var value = f.GetValue (c);
						if (value != null && map.TryGetValue (value, out var mapped))
							f.SetValue (c, mapped);
					}
				}
			}
			copy.transform = copy.GetComponent<Transform> ();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var b in copy.components.OfType<MonoBehaviour> ())
				Engine.Wake (b);
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeSelf => active;
		public void SetActive (bool value) => active = value;

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
		public T[] GetComponents<T> () where T : Component => components.OfType<T> ().ToArray ();

		public T AddComponent<T> () where T : Component, new()
		{
			var c = new T { gameObject = this, name = name };
			components.Add (c);
			return c;
		}

		public AudioSource audio => GetComponent<AudioSource> ();
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();
		public Renderer renderer => GetComponent<Renderer> ();
		public Light light => GetComponent<Light> ();

		// Only active scene objects are found, as in the engine.
		public static GameObject Find (string name) => Engine.objects.FirstOrDefault (o => o.active && o.name == name);
		public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag (tag).FirstOrDefault ();
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) => Engine.objects.Where (o => o.active && o.tag == tag).ToArray ();
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();

		public AudioSource audio => GetComponent<AudioSource> ();
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();
		public Light light => GetComponent<Light> ();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem> ();
		public Collider collider => GetComponent<Collider> ();
		public Renderer renderer => GetComponent<Renderer> ();

		internal virtual Component Copy () => (Component)MemberwiseClone ();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	// Awake, Start, Update and the trigger messages are private methods found by name.
	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;

		internal override Component Copy ()
		{
			var copy = (MonoBehaviour)base.Copy ();
			copy.awake = copy.started = false;
			return copy;
		}

		internal void Send (string message, params object[] args)
		{
			GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Vector3 forward => rotation * Vector3.forward;
		public void Translate (Vector3 translation) => position += rotation * translation;
		public void Rotate (Vector3 eulerAngles) => rotation *= Quaternion.Euler (eulerAngles);
		public void LookAt (Transform target) => rotation = Quaternion.LookRotation (target.position - position);
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
