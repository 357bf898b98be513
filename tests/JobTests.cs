/*
 * Drives the game through a scripted host the way a player would, then checks what the game
 * exposes. Each test first calls Load, or SpawnEnemy, which itself loads Main, and then feeds text
 * commands through Do. Do returns only the status line of the last command, so checks on sounds or
 * events read that one string. The lookup helpers search by tag or name on every use, so after a
 * reload or a Destroy they see the current objects rather than stale ones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One test for each job of shared/JOBS.md, then its rules, each driven as a player drives the example
/// host: load a level, type commands, read what the game gives.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Calls Levels.Register before every Engine.Load, so any test can run first without relying on
	/// setup done by another test.
	/// </summary>
	static void Load (string level)
	{
		Levels.Register ();
		Engine.Load (level);
	}

	// Runs the commands and returns the last status line.
	static string Do (params string[] commands)
	{
		// Starts empty, so Do with no commands returns an empty string. Each command overwrites
		// status, which is why a test that checks several events puts them in one command.
		var status = "";
		foreach (var command in commands)
			status = Host.Run (command);
		return status;
	}

	/// <summary>
	/// Returns null when nothing carries the tag, which is what the Assert.Null checks on "Enemy"
	/// rely on.
	/// </summary>
	static GameObject Tagged (string tag) => GameObject.FindGameObjectWithTag (tag);
	/// <summary>
	/// Controller and Visuals read the Player-tagged object afresh on each access rather than
	/// holding a reference.
	/// </summary>
	static PlayerController Controller => Tagged ("Player").GetComponent<PlayerController> ();
	static PlayerVisuals Visuals => Tagged ("Player").GetComponent<PlayerVisuals> ();
	static UILabel Label (string name) => GameObject.Find (name).GetComponent<UILabel> ();

	// Captures point A with spawns made certain, as an editor would set them; the enemy then
	// appears at the spawn point furthest from the player, (100, 0, -320).
	static GameObject SpawnEnemy (string look = "wait 0")
	{
		// Loads Main again, so any earlier world is left behind and the enemy always starts from a
		// fresh level.
		Load ("Main");
		var ambient = Tagged ("EnemyController").GetComponent<AmbientEnemy> ();
		// A chance of 100 makes the spawn certain once a point is captured, and an interval of 5 s
		// spaces the spawns.
		ambient.spawnChance = 100;
		ambient.timeBetweenSpanws = 5;
		// Zone A is at (0, 1, 60). After 4.2 s the capture is done, since it is half done at 2 s,
		// and an enemy has appeared. The default "wait 0" takes the place of a look command and
		// changes nothing.
		Do ("goto 0 1 60", look, "wait 4.2");
		return Tagged ("Enemy");
	}

	[Fact]
	public void TitleFadesInThenStartFliesToMain ()
	{
		Load ("Title");
		Do ("wait 1");
		// An alpha between 0.1 and 0.5 after one second shows the title UI is still fading in.
		Assert.InRange (GameObject.Find ("UI").GetComponent<UIPanel> ().alpha, 0.1f, 0.5f);
		Do ("click LoadMainLevel", "wait 2.1");
		// 2.1 s after the click, the camera has moved past z 10 and the fade-out has begun, but
		// Title stays loaded until one more second has passed.
		Assert.True (Tagged ("MainCamera").transform.position.z > 10);
		Assert.True (Tagged ("Transition").GetComponent<Transition> ().fadeOut);
		Assert.Equal ("Title", Application.loadedLevelName);
		Do ("wait 1");
		Assert.Equal ("Main", Application.loadedLevelName);
		// Title is reloaded so that Escape is pressed on the title screen rather than in Main.
		Load ("Title");
		Do ("wait 0.1 Escape");
		Assert.True (Engine.quitRequested);
	}

	[Fact]
	public void EndScreensPlayAgainOrQuit ()
	{
		Load ("Death_Screen");
		// The cursor is locked first so the check below shows the death screen unlocks it.
		Screen.lockCursor = true;
		Do ("wait 1");
		Assert.False (Screen.lockCursor);
		var ui = GameObject.Find ("UI").GetComponent<UIPanel> ();
		var shown = ui.alpha;
		Assert.True (shown > 0.2f);
		// After 1.9 s the fade is under way but the level has not changed; 0.2 s later Main is
		// loaded.
		Do ("click PlayGame", "wait 1.9");
		Assert.True (ui.alpha < shown);
		Assert.Equal ("Death_Screen", Application.loadedLevelName);
		Do ("wait 0.2");
		Assert.Equal ("Main", Application.loadedLevelName);
		Load ("Winning_Scene");
		Do ("click QuitApplication");
		Assert.True (Engine.quitRequested);
		Load ("Winning_Scene");
		Do ("wait 0.1 Escape");
		Assert.True (Engine.quitRequested);
	}

	[Fact]
	public void ShiftSprintsAndRightMouseSlows ()
	{
		Load ("Main");
		var motor = Tagged ("Player").GetComponent<CharacterMotor> ();
		// Each status line reports three speeds and whether jumping is allowed. Shift with W gives
		// 10/4/10. Adding the right mouse button overrides sprint, giving 3/2/2.5 with jumping
		// off. With nothing held, the speeds return to 6/4/5.
		Assert.Contains ("speeds 10/4/10 jumping on", Do ("wait 0.1 LeftShift W"));
		Assert.True (Visuals.sprinting);
		Assert.Contains ("speeds 3/2/2.5 jumping off", Do ("wait 0.1 LeftShift W Mouse1"));
		Assert.False (Visuals.sprinting);
		Assert.Contains ("speeds 6/4/5 jumping on", Do ("wait 0.1"));
	}

	[Fact]
	public void NightVisionDeviceOpensAfterHalfASecondAndCloses ()
	{
		Load ("Main");
		var status = Do ("wait 0.7 Mouse1");
		// Splitting on "pld_on" gives one more piece than there are occurrences, so "a pld_on b"
		// yields 2 pieces, meaning exactly one event. After 0.7 s held the device has opened once.
		Assert.Equal (1, status.Split ("pld_on").Length - 1);
		var camera = Camera.main;
		Assert.True (camera.fieldOfView < 55);
		Assert.True (camera.GetComponent<Bloom> ().enabled && camera.GetComponent<ColorCorrectionCurves> ().enabled && camera.GetComponent<NoiseAndGrain> ().enabled);
		Assert.True (Tagged ("MasterLight").light.intensity < 0.8f);
		Assert.Equal (1, Tagged ("PLD_UI").GetComponent<UIPanel> ().alpha);
		Assert.Equal ("RNG: 54M", Label ("PLD_RANGE").text);
		Assert.StartsWith ("T: ", Label ("PLD_TIME").text);
		Assert.Equal (4, GameObject.FindGameObjectsWithTag ("Point_Marker").Length);
		// This wait has no Mouse1, so the button is released and every value set on opening must
		// return: field of view 60, light 0.8, panel alpha 0 and no markers.
		Do ("wait 0.1");
		Assert.Equal (60, camera.fieldOfView);
		Assert.False (camera.GetComponent<Bloom> ().enabled);
		Assert.Equal (0.8f, Tagged ("MasterLight").light.intensity);
		Assert.Equal (0, Tagged ("PLD_UI").GetComponent<UIPanel> ().alpha);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Point_Marker"));
	}

	[Fact]
	public void NightVisionLetGoBeforeHalfASecondDoesNothing ()
	{
		Load ("Main");
		// Letting go starts the half second over.
		var status = Do ("wait 0.4 Mouse1", "wait 0.02", "wait 0.4 Mouse1");
		Assert.DoesNotContain ("pld_on", status);
		Assert.Equal (60, Camera.main.fieldOfView);
		Assert.False (Camera.main.GetComponent<Bloom> ().enabled);
		Assert.Equal (0, Tagged ("PLD_UI").GetComponent<UIPanel> ().alpha);
	}

	[Fact]
	public void StandingInAZoneCapturesIt ()
	{
		Load ("Main");
		var ambient = Tagged ("EnemyController").GetComponent<AmbientEnemy> ();
		// The starting values are kept so the capture's changes can be checked as differences: +25
		// chance and -5 s interval.
		var (chance, interval) = (ambient.spawnChance, ambient.timeBetweenSpanws);
		Do ("goto 0 1 60", "wait 2");
		// At 2 s the label is yellow and the bar is about half full, showing a capture in
		// progress.
		Assert.Equal (Color.yellow.ToString (), Label ("A").color.ToString ());
		Assert.InRange (Visuals.pointStatusBar.transform.localScale.x, 0.45f, 0.55f);
		Assert.True (Visuals.masterCaptureUIObject.activeSelf);
		Do ("wait 2.1");
		Assert.Equal (Color.green.ToString (), Label ("A").color.ToString ());
		Assert.True (Visuals.capturedPoints[0]);
		Assert.Equal (23, Visuals.pointCaptureRate);
		Assert.Equal (chance + 25, ambient.spawnChance);
		Assert.Equal (interval - 5, ambient.timeBetweenSpanws);
		Assert.NotNull (GameObject.Find ("Captured"));
	}

	[Fact]
	public void LeavingAZoneEarlyResetsItButACaptureStays ()
	{
		Load ("Main");
		// Leaving at 2 s turns A red and sets its status back to 0, while a finished capture at
		// 4.2 s stays green at 100 after the player leaves.
		Do ("goto 0 1 60", "wait 2", "goto 0 1 0", "wait 0.1");
		Assert.Equal (Color.red.ToString (), Label ("A").color.ToString ());
		Assert.Equal (0, Visuals.captureStatus[0]);
		Do ("goto 0 1 60", "wait 4.2", "goto 0 1 0", "wait 0.1");
		Assert.Equal (Color.green.ToString (), Label ("A").color.ToString ());
		Assert.Equal (100, Visuals.captureStatus[0]);
		Assert.True (Visuals.capturedPoints[0]);
	}

	[Fact]
	public void CapturingAllFourWins ()
	{
		Load ("Main");
		// An interval of 1000 s keeps any enemy from spawning during the four captures. The waits
		// lengthen from 4.2 s to 5.4 s for each later zone.
		Tagged ("EnemyController").GetComponent<AmbientEnemy> ().timeBetweenSpanws = 1000;
		Do ("goto 0 1 60", "wait 4.2", "goto 60 1 0", "wait 4.5", "goto 0 1 -60", "wait 5", "goto -60 1 0", "wait 5.4");
		Assert.True (Visuals.playerWin);
		Assert.False (Tagged ("Player").GetComponent<CharacterMotor> ().canControl);
		Assert.False (Tagged ("Player").GetComponent<MouseLook> ().enabled);
		Assert.True (Tagged ("UI").GetComponent<UIPanel> ().alpha < 1);
		Assert.True (Tagged ("Transition").GetComponent<Transition> ().fadeOut);
		Do ("wait 2");
		Assert.Equal ("Winning_Scene", Application.loadedLevelName);
	}

	[Fact]
	public void PickingUpAFlare ()
	{
		Load ("Main");
		// Standing at (4, 1, 7) shows two tooltip objects. Picking up with E removes them and
		// leaves one flare pickup, and the other pickup at (-4, 1, 7) shows its own tooltips.
		Do ("goto 4 1 7", "wait 0.1");
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("flare_tooltip").Length);
		Assert.Contains ("heard: flare_pickup", Do ("wait 0.1 E"));
		Assert.Equal (1, Controller.flareCount);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("flare_tooltip"));
		Assert.Single (GameObject.FindGameObjectsWithTag ("flare_Pickup"));
		Do ("goto -4 1 7", "wait 0.1");
		Assert.Equal (2, GameObject.FindGameObjectsWithTag ("flare_tooltip").Length);
		Do ("goto 0 1 0", "wait 0.1");
		Assert.Empty (GameObject.FindGameObjectsWithTag ("flare_tooltip"));
	}

	[Fact]
	public void FlareLabelIsSingularForOneOnly ()
	{
		Load ("Main");
		// The cases 0, 1 and 2 show the singular is used only at exactly one. The 0.02 s wait lets
		// the label refresh after the count is set.
		foreach (var (count, text) in new[] { (0, "0 FLARES"), (1, "1 FLARE"), (2, "2 FLARES") })
		{
			Controller.flareCount = count;
			Do ("wait 0.02");
			Assert.Equal (text, Label ("Flares").text);
		}
	}

	[Fact]
	public void ThrowingAFlareDrivesTheEnemyOff ()
	{
		var enemy = SpawnEnemy ();
		Assert.NotNull (enemy);
		Controller.flareCount = 1;
		// Throwing uses the one flare, destroys the enemy at once and fires the flare forward at
		// 500 along z.
		Assert.Contains ("flare_burn", Do ("wait 0.1 F"));
		Assert.Equal (0, Controller.flareCount);
		Assert.True (enemy == null);
		Assert.NotNull (GameObject.Find ("Flare Whiteout"));
		var flare = GameObject.Find ("Flare(Clone)");
		Assert.True (flare.GetComponent<ParticleSystem> ().isPlaying && flare.audio.isPlaying && flare.light.enabled);
		Assert.Equal (500, flare.rigidbody.velocity.z);
		// The whiteout is gone within 1 s, and the flare itself is gone within 20 s of the throw.
		Do ("wait 1");
		Assert.Null (GameObject.Find ("Flare Whiteout"));
		Do ("wait 19");
		Assert.True (flare == null);
	}

	[Fact]
	public void FlareKeyWithNoFlaresDoesNothing ()
	{
		Load ("Main");
		Assert.DoesNotContain ("flare_burn", Do ("wait 0.1 F"));
		Assert.Null (GameObject.Find ("Flare(Clone)"));
		Assert.Null (GameObject.Find ("Flare Whiteout"));
	}

	[Fact]
	public void EnemySpawnsFurthestAwayOnlyOnceAPointIsCaptured ()
	{
		Load ("Main");
		Tagged ("EnemyController").GetComponent<AmbientEnemy> ().spawnChance = 100;
		// 40 s with a certain chance but no captured point spawns nothing.
		Do ("wait 40");
		Assert.Null (Tagged ("Enemy"));
		var enemy = SpawnEnemy ();
		// The enemy appears at the spawn point furthest from the player at (0, 1, 60). Two seconds
		// later there is still a single Enemy.
		Assert.Equal ("(100.0, 0.0, -320.0)", enemy.transform.position.ToString ());
		Do ("wait 2");
		Assert.Single (GameObject.FindGameObjectsWithTag ("Enemy"));
		// In view, the spawn point is mirrored in Z.
		Assert.Equal ("(100.0, 0.0, 320.0)", SpawnEnemy ("look 100 0 -320").transform.position.ToString ());
	}

	[Fact]
	public void EnemyStalksUnseenAndKillsUpClose ()
	{
		var enemy = SpawnEnemy ();
		var bloom = Camera.main.GetComponent<Bloom> ();
		var far = bloom.bloomIntensity;
		// In 5 s the enemy moves from (100, 0, -320) to (50, 0, -130), and bloom grows as it
		// nears.
		Do ("wait 5");
		Assert.Equal ("(50.0, 0.0, -130.0)", enemy.transform.position.ToString ());
		Assert.True (bloom.bloomIntensity > far);
		// It begins closing in by 15 s and kills by 18 s, within 7 units of the player.
		Do ("wait 10");
		Assert.True (enemy.GetComponent<EnemyAI> ().beginCloseIn);
		Do ("wait 3");
		Assert.True (Controller.isDead);
		Assert.True (Vector3.Distance (enemy.transform.position, Tagged ("Player").transform.position) <= 7);
	}

	[Fact]
	public void SpottingTheEnemyLocksOnAndLettingGoRemovesIt ()
	{
		// Looking toward (100, 0, -320) puts the spawn in view, so the enemy appears at (100, 0,
		// 320) instead, where the next look aims.
		var enemy = SpawnEnemy ("look 100 0 -320");
		Do ("look 100 1 320", "wait 0.8 Mouse1");
		var lockon = GameObject.Find ("Lock-on(Clone)");
		Assert.NotNull (lockon);
		// After 0.8 s held, the lock-on object exists with a y scale of 8 and faces the player.
		Assert.Equal (8, lockon.transform.localScale.y);
		var toPlayer = (Tagged ("Player").transform.position - lockon.transform.position).normalized;
		Assert.True (Vector3.Distance (lockon.transform.forward, toPlayer) < 0.01f);
		Do ("wait 0.1");
		// Releasing the button destroys both the enemy and the lock-on, and a new Enemy takes its
		// place.
		Assert.True (enemy == null && lockon == null);
		Assert.NotNull (Tagged ("Enemy"));
	}

	[Fact]
	public void SpottingBrokenOffBeforeAFifthOfASecondStartsOver ()
	{
		SpawnEnemy ("look 100 0 -320");
		// The button stays held throughout, so the device stays open while the view breaks off for
		// 0.02 s. The 0.16 s back on target is under a fifth of a second, so no lock-on appears
		// yet.
		Do ("look 100 1 320", "wait 0.64 Mouse1", "look 0 1 1000", "wait 0.02 Mouse1", "look 100 1 320", "wait 0.16 Mouse1");
		Assert.Null (GameObject.Find ("Lock-on(Clone)"));
		// 0.06 s more makes 0.22 s on target, so the lock-on appears.
		Do ("wait 0.06 Mouse1");
		Assert.NotNull (GameObject.Find ("Lock-on(Clone)"));
	}

	[Fact]
	public void DeathTurnsTheBodyFallsAndLoadsTheDeathScreen ()
	{
		var enemy = SpawnEnemy ();
		// (100, 1, -314) is 6 units in x and z from the enemy at (100, 0, -320), close enough to
		// die within 0.6 s.
		var status = Do ("goto 100 1 -314", "wait 0.6");
		Assert.True (Controller.isDead);
		Assert.Contains ("monster_hit, death", status);
		var player = Tagged ("Player");
		var toEnemy = (enemy.transform.position - player.transform.position).normalized;
		Assert.True (Vector3.Distance (player.transform.forward, toEnemy) < 0.3f);
		Assert.True (player.rigidbody.angularVelocity.magnitude > 0 && Tagged ("PLD").rigidbody.velocity.magnitude > 0);
		Assert.NotNull (GameObject.Find ("Damage Overlay"));
		// The fade-out starts by 3 s, the player's audio is quieter by 8.1 s, and the death screen
		// is loaded by 10.1 s.
		Do ("wait 3");
		Assert.True (Tagged ("Transition").GetComponent<Transition> ().fadeOut);
		Do ("wait 5.1");
		Assert.True (player.audio.volume < 1);
		Do ("wait 2");
		Assert.Equal ("Death_Screen", Application.loadedLevelName);
		// A spotted enemy stays for the whole sequence, though death turns the device off.
		enemy = SpawnEnemy ("look 100 0 -320");
		// Moving to (100, 1, 314) puts the player 6 units from the mirrored enemy at (100, 0,
		// 320).
		status = Do ("look 100 1 320", "wait 0.8 Mouse1", "goto 100 1 314", "wait 0.6 Mouse1");
		Assert.Contains ("monster_hit, death", status);
		Assert.Same (enemy, Tagged ("Enemy"));
	}

	[Fact]
	public void HomeReloadsEscapeQuitsF1TogglesTheCounter ()
	{
		Load ("Main");
		var player = Tagged ("Player");
		// Each F1 press flips the counter, so two presses leave it off again.
		Do ("wait 0.1 F1");
		Assert.True (player.GetComponent<HUDFPS> ().enabled);
		Do ("wait 0.1 F1");
		Assert.False (player.GetComponent<HUDFPS> ().enabled);
		Do ("wait 0.1 Home");
		Assert.Equal ("Main", Application.loadedLevelName);
		// Home reloads Main, so the player object held from before is destroyed.
		Assert.True (player == null);
		Do ("wait 0.1 Escape");
		Assert.True (Engine.quitRequested);
	}

	[Fact]
	public void FootstepsSoundOnTheGroundOnly ()
	{
		Load ("Main");
		// Counts "footstep_" events in a status line the same way as the "pld_on" count: pieces
		// minus one.
		int Steps (string status) => status.Split ("footstep_").Length - 1;
		Do ("wait 0.1");
		// Walking for 3 s gives 5 or 6 steps, sprinting gives 8 or 9, and starting at height 5,
		// above the ground, gives none.
		Assert.InRange (Steps (Do ("wait 3 W")), 5, 6);
		Assert.InRange (Steps (Do ("wait 3 A LeftShift")), 8, 9);
		Assert.Equal (0, Steps (Do ("goto 20 5 20", "wait 3 W")));
	}

	[Fact]
	public void KeyPlaysItsSoundOncePerPress ()
	{
		Load ("Main");
		// Holding Q for a whole second still gives exactly one click.
		Assert.Equal (1, Do ("wait 1 Q").Split ("radio_click").Length - 1);
	}

	[Fact]
	public void TutorialShowsOnEntryAndItsKeyHidesItForGood ()
	{
		Load ("Main");
		Do ("wait 0.1");
		var label = Tagged ("tutorial").GetComponent<UILabel> ();
		Assert.Equal (1, label.alpha);
		Assert.Contains ("RIGHT MOUSE", label.text);
		// The key named in the tutorial hides it. Moving out to (0, 1, 30) and back does not show
		// it again.
		Do ("wait 0.1 Mouse1");
		Assert.Equal (0, label.alpha);
		Do ("goto 0 1 30", "wait 0.1", "goto 0 1 0", "wait 0.1");
		Assert.Equal (0, label.alpha);
	}
}
