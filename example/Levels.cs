using System.Linq;
using UnityEngine;

/// <summary>
/// The scene builder: makes each level's objects, with the values an editor would have set, in
/// place of the engine's scenes.
/// </summary>
public static class Levels
{
	public static void Register ()
	{
		// Host.Main and the tests call this before every Engine.Load.
		Engine.levels = new[] { "Title", "Main", "Death_Screen", "Winning_Scene" };
		Engine.sceneBuilder = Build;
	}

	static void Build (string level)
	{
		if (level == "Main")
		{
			MainLevel ();
			return;
		}
		// Title and end screens share a UI panel starting at alpha 0, a transition and a camera at
		// (0, 1, -10).
		var ui = Make ("UI");
		ui.AddComponent<UIPanel> ().alpha = 0;
		MakeTransition ();
		var camera = Make ("Main Camera", "MainCamera", 0, 1, -10);
		camera.AddComponent<Camera> ();
		if (level == "Title")
		{
			camera.AddComponent<TitleController> ();
			return;
		}
		ui.AddComponent<UILabel> ().text = level.Replace ('_', ' ');
		camera.AddComponent<EndScreenController> ();
	}

	static void MainLevel ()
	{
		Box (Make ("Ground"), new Vector3 (0, -0.5f, 0), new Vector3 (2000, 1, 2000), false);

		var player = Make ("Player", "Player", 0, 1, 0);
		// PlayerVisuals comes first, so that a pickup's tooltips are shown before the pickup hides them.
		var visuals = player.AddComponent<PlayerVisuals> ();
		var controller = player.AddComponent<PlayerController> ();
		var motor = player.AddComponent<CharacterMotor> ();
		// These are the base speeds 6/4/5; the tests read sprinting and slowing against them.
		motor.movement.maxForwardSpeed = 6;
		motor.movement.maxBackwardsSpeed = 4;
		motor.movement.maxSidewaysSpeed = 5;
		player.AddComponent<FPSInputController> ();
		player.AddComponent<MouseLook> ();
		player.AddComponent<HUDFPS> ();
		player.AddComponent<Walking> ().audioClip = new[] { Clip ("footstep_1"), Clip ("footstep_2"), Clip ("footstep_3") };
		var keySound = player.AddComponent<KeyControlledSounds> ();
		keySound.keyToPress = KeyCode.Q;
		keySound.audioClip = Clip ("radio_click");
		player.AddComponent<Animator> ();
		player.AddComponent<AudioSource> ();
		Box (player, Vector3.zero, new Vector3 (1, 2, 1), false);

		var camera = Make ("Main Camera", "MainCamera", 0, 1.6f, 0);
		camera.AddComponent<Camera> ();
		camera.AddComponent<MouseLook> ();
		visuals.bloom = camera.AddComponent<Bloom> ();
		visuals.colorCorrection = camera.AddComponent<ColorCorrectionCurves> ();
		visuals.noise = camera.AddComponent<NoiseAndGrain> ();

		Make ("PLD", "PLD", 0.3f, 1.4f, 0.5f).AddComponent<Animator> ();
		Make ("Master Light", "MasterLight", 0, 50, 0).AddComponent<Light> ();
		Make ("Bloom Light 1", "BloomLight", 0, 3, 60);
		Make ("Bloom Light 2", "BloomLight", 60, 3, 0);

		// This panel is tagged "UI", unlike the end screens' panel, which is only named "UI"; the
		// win test finds this one by tag.
		Make ("HUD", "UI").AddComponent<UIPanel> ();
		visuals.flareCountLabel = Label ("Flares", "");
		// The one-argument Label uses the name as its text, so these read "A" to "D".
		visuals.capturePointLabels = new[] { "A", "B", "C", "D" }.Select (Label).ToArray ();
		// It starts inactive, so GameObject.Find misses it until a capture shows it.
		visuals.capturedPointLabel = Hidden (Label ("Captured", "POINT CAPTURED").gameObject);
		visuals.masterCaptureUIObject = Make ("Capture UI");
		visuals.pointStatusBar = Make ("Status Bar");
		// Width 0 is no progress; the capture test sees about 0.5 after 2 s.
		visuals.pointStatusBar.transform.localScale = new Vector3 (0, 1, 1);
		visuals.flareWhiteout = Hidden (Make ("Flare Whiteout"));
		visuals.playerDMG = Hidden (Make ("Damage Overlay"));
		Make ("PLD UI", "PLD_UI").AddComponent<UIPanel> ();
		Label ("PLD_RANGE", "RNG: ???");
		Label ("PLD_TIME", "T:");
		var tutorial = Label ("Tutorial", "");
		tutorial.gameObject.tag = "tutorial";
		tutorial.alpha = 0;
		MakeTransition ();

		var sounds = Make ("Secondary Sounds");
		sounds.AddComponent<AudioSource> ();
		visuals.secondarySounds = controller.secondarySound = sounds;
		visuals.pldSound = Clip ("pld_on");
		// At 25 a point fills to 100 in 4 s, hence the tests' 4.2 s waits; after one capture the
		// tests expect 23.
		visuals.pointCaptureRate = 25;
		visuals.originalLightIntensity = 0.8f;
		controller.pickupFlare = Clip ("flare_pickup");
		controller.deathSound = Clip ("death");
		controller.monsterHit = Clip ("monster_hit");
		controller.playerPM = new PhysicMaterial ();
		controller.sprintSpeedMod = 10;
		controller.slowedSpeedMod = 2;

		var lockon = Engine.Prefab (Make ("Lock-on"));
		var face = lockon.AddComponent<FaceTarget> ();
		face.lookAtPlayer = true;
		face.maxScaleSize = 12;
		var enemy = Engine.Prefab (Make ("Enemy", "Enemy"));
		var ai = enemy.AddComponent<EnemyAI> ();
		ai.visCheck = enemy.AddComponent<CheckForVisibility> ();
		ai.movementTime = 5;
		ai.lockonVisual = lockon;
		Box (enemy, new Vector3 (0, 1, 0), new Vector3 (1, 2, 1), false);
		var flare = Engine.Prefab (Make ("Flare"));
		flare.AddComponent<Rigidbody> ();
		var particles = flare.AddComponent<ParticleSystem> ();
		flare.AddComponent<AudioSource> ().clip = Clip ("flare_burn");
		flare.AddComponent<Light> ();
		flare.AddComponent<Flares> ().flare = particles;
		flare.AddComponent<FlareLights> ();
		controller.flare = flare;

		var ambient = Make ("Enemy Controller", "EnemyController").AddComponent<AmbientEnemy> ();
		ambient.enemyModel = enemy;
		ambient.timeBetweenSpanws = 30;
		// From point A at (0, 1, 60), Spawn 3 is furthest, about 393 m against 266 and 303, so the
		// enemy appears there.
		Make ("Spawn 1", "EnemySpawn", 250, 0, 150).AddComponent<Renderer> ();
		Make ("Spawn 2", "EnemySpawn", -300, 0, 100).AddComponent<Renderer> ();
		Make ("Spawn 3", "EnemySpawn", 100, 0, -320).AddComponent<Renderer> ();

		var zones = new[] { ("A", 0, 60), ("B", 60, 0), ("C", 0, -60), ("D", -60, 0) };
		foreach (var (point, x, z) in zones)
		{
			// The centre is raised by 2, so each 12 x 4 x 12 trigger spans y 0 to 4 around a point
			// 60 m out on an axis.
			Box (Make (point + " Point", point + "_Point", x, 0, z), new Vector3 (0, 2, 0), new Vector3 (12, 4, 12), true);
			Make (point + " Marker", "Point_Marker", x, 6, z);
		}
		foreach (var x in new[] { 4, -4 })
		{
			Box (Make ("Flare Pickup", "flare_Pickup", x, 1, 8), Vector3.zero, new Vector3 (2, 2, 2), true);
			Label ("Tooltip", "PRESS E TO PICK UP THE FLARE").gameObject.tag = "flare_tooltip";
		}
		var help = Make ("Tutorial Zone");
		// The zone sits at the origin, so the player starts inside it; the 6 x 6 box spans -3 to
		// 3.
		Box (help, new Vector3 (0, 2, 0), new Vector3 (6, 4, 6), true);
		var trigger = help.AddComponent<TutorialTrigger> ();
		trigger.message = "HOLD THE RIGHT MOUSE BUTTON TO LOOK THROUGH THE PLD";
		trigger.keyCode = KeyCode.Mouse1;
	}

	static GameObject Make (string name, string tag = "Untagged", float x = 0, float y = 0, float z = 0)
	{
		var o = new GameObject (name) { tag = tag };
		o.transform.position = new Vector3 (x, y, z);
		return o;
	}

	static GameObject Hidden (GameObject o)
	{
		o.SetActive (false);
		return o;
	}

	static UILabel Label (string name) => Label (name, name);

	static UILabel Label (string name, string text)
	{
		var label = Make (name).AddComponent<UILabel> ();
		label.text = text;
		return label;
	}

	static void Box (GameObject o, Vector3 center, Vector3 size, bool trigger)
	{
		var box = o.AddComponent<BoxCollider> ();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	static AudioClip Clip (string name) => new AudioClip (name);

	static void MakeTransition ()
	{
		var fade = Make ("Transition", "Transition");
		fade.AddComponent<GUITexture> ();
		var transition = fade.AddComponent<Transition> ();
		transition.fadeInColor = Color.black;
		transition.fadeSpeed = 1;
	}
}
