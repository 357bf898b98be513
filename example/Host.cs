using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The example host: loads a level, runs frames from typed commands and prints what the screen and
/// the speakers would give after each one.
/// </summary>
public static class Host
{
	const float frameLength = 0.02f;

	public static void Main (string[] args)
	{
		Levels.Register ();
		Engine.Load (args.Length > 0 ? args[0] : "Title");
		Console.WriteLine (Status ());
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine ()) != null)
		{
			// Split drops empty entries, so a blank line would leave no words[0] to switch on.
			if (line.Trim () != "")
				Console.WriteLine (Run (line));
		}
		Console.WriteLine (Engine.quitRequested ? "The game quit." : "End of input.");
	}

	// Carries out one command and returns the status line, or one line saying what was not known.
	public static string Run (string line)
	{
		var words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// Words that are not numbers become NaN; the invariant culture reads "0.5" the same in
		// every locale.
		var numbers = words.Skip (1).Select (w => float.TryParse (w, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).ToArray ();
		var player = GameObject.FindGameObjectWithTag ("Player");
		var camera = Camera.main;
		switch (words[0])
		{
		case "wait":
			if (numbers.Length == 0 || float.IsNaN (numbers[0]))
				return "wait needs a number of seconds";
			var keys = new KeyCode[words.Length - 2];
			for (var i = 0; i < keys.Length; i++)
			{
				// TryParse alone accepts any number, such as "500"; IsDefined keeps such words
				// out. Case is ignored.
				if (!Enum.TryParse (words[i + 2], true, out keys[i]) || !Enum.IsDefined (keys[i]))
					return "unknown key: " + words[i + 2];
			}
			// Seconds become whole 0.02 s frames: "wait 4.2" runs 210, "wait 0" none. The last
			// argument is true only on the first frame.
			for (var i = 0; i < Math.Round (numbers[0] / frameLength) && !Engine.quitRequested; i++)
				Engine.Step (frameLength, keys, i == 0);
			break;
		case "goto":
		case "look":
			if (numbers.Length != 3 || numbers.Any (float.IsNaN))
				return words[0] + " needs X Y Z";
			if (player == null)
				return "there is no player here";
			var point = new Vector3 (numbers[0], numbers[1], numbers[2]);
			if (words[0] == "goto")
			{
				// The camera is moved by the player's offset before the player moves, so it keeps
				// its place relative to the player.
				camera.transform.position += point - player.transform.position;
				player.transform.position = point;
			}
			else
			{
				player.transform.rotation = Quaternion.LookRotation (point - player.transform.position);
				camera.transform.rotation = Quaternion.LookRotation (point - camera.transform.position);
			}
			break;
		case "click":
			var name = words.Length > 1 ? words[1] : "";
			// DeclaredOnly leaves out inherited methods, and Type.EmptyTypes allows only
			// parameterless ones; the first match on any object wins.
			var button = Engine.objects.SelectMany (o => o.GetComponents<MonoBehaviour> ())
				.Select (b => (b, method: b.GetType ().GetMethod (name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes)))
				.FirstOrDefault (m => m.method != null);
			if (button.method == null)
				return "no button here does " + name;
			button.method.Invoke (button.b, null);
			break;
		default:
			return "unknown command: " + words[0];
		}
		return Status ();
	}

	static string Status ()
	{
		var s = new StringBuilder ($"[{Time.time:F2}s {Application.loadedLevelName}]");
		var camera = Camera.main;
		if (camera != null)
			s.Append ($" camera {camera.transform.position} fov {camera.fieldOfView:F1}");
		var masterLight = GameObject.FindGameObjectWithTag ("MasterLight");
		if (masterLight != null)
			s.Append ($" | light {masterLight.light.intensity:F2}");
		var player = GameObject.FindGameObjectWithTag ("Player");
		if (player != null)
		{
			var motor = player.GetComponent<CharacterMotor> ();
			var m = motor.movement;
			s.Append ($" | speeds {m.maxForwardSpeed:0.##}/{m.maxBackwardsSpeed:0.##}/{m.maxSidewaysSpeed:0.##} jumping {(motor.jumping.enabled ? "on" : "off")}");
			s.Append ($" | {player.GetComponent<PlayerController> ().flareCount} flares held");
		}
		foreach (var o in Engine.objects.Where (o => o.activeSelf))
		{
			foreach (var label in o.GetComponents<UILabel> ().Where (l => l.alpha > 0))
				s.Append ($" | {o.name} \"{label.text}\" {Name (label.color)}");
			foreach (var panel in o.GetComponents<UIPanel> ())
				s.Append ($" | {o.name} alpha {panel.alpha:F2}");
			foreach (var texture in o.GetComponents<GUITexture> ())
				s.Append ($" | {o.name} alpha {texture.color.a:F2}");
		}
		var enemy = GameObject.FindGameObjectWithTag ("Enemy");
		if (enemy != null)
			s.Append ($" | enemy at {enemy.transform.position}, {Vector3.Distance (enemy.transform.position, player.transform.position):F0} m away");
		if (Engine.objects.Any (o => o.GetComponent<FaceTarget> () != null))
			s.Append (" | LOCK-ON");
		if (player != null && player.GetComponent<PlayerController> ().isDead)
			s.Append (" | DEAD");
		// Each status lists only the sounds since the previous one, because the list is emptied
		// afterwards.
		s.Append (" | heard: " + (AudioSource.sounded.Count == 0 ? "-" : string.Join (", ", AudioSource.sounded)));
		AudioSource.sounded.Clear ();
		return s.ToString ();
	}

	static string Name (Color c)
	{
		var names = new[] { ("white", Color.white), ("red", Color.red), ("green", Color.green), ("yellow", Color.yellow) };
		// Colors match by their printed form, to two decimals; a color with no name here prints as
		// RGBA.
		return names.FirstOrDefault (n => n.Item2.ToString () == c.ToString ()).Item1 ?? c.ToString ();
	}
}
