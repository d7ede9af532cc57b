/*
 * Builds small scenes through the Scenes helpers, advances them with Frames.Step and asserts on
 * positions, clips, particle counts, materials and state. WorldTest holds the shared helpers: a
 * vector tolerance check, a type lookup, scaled marker points, a one-frame mouse tap and a
 * standard level that also fills the player field. Each test class derives from it, so SceneTest's
 * constructor resets frames, prefs and level state before every test. A few tests call
 * Frames.Reset partway through so they can build and check a second setup.
 */
using System.IO;
using UnityEngine;
using Xunit;
using Mode = FollowCam2D.CameraTrackMode;
using Fin = FinalLevelLogic.FinalLevelState;
using GM = GravityCentre.GravMode;
using TS = TutorialManager.TutorialState;

// Gravity, animation, teleporters, tutorials, the level camera, drop shadows and the final level.
public abstract class WorldTest : SceneTest {
	/// <summary>
	/// Set by Level or by tests that call Scenes.Player; StepAt and several assertions read it, so
	/// one of those must run first.
	/// </summary>
	protected CharacterController2D player;

	/// <summary>
	/// Passes when the distance between the two vectors is under tol, so the default 0.01 allows
	/// about 0.01 of error in total across all axes; the message shows both values.
	/// </summary>
	protected static void Near(Vector3 want, Vector3 got, float tol = 0.01f) { Assert.True((want - got).magnitude < tol, want + " != " + got); }
	protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	/// <summary>
	/// A marker point whose y scale is sy; the MultiPoint and Scaled gravity cases give some
	/// markers a y scale other than 1.
	/// </summary>
	protected static Transform At(float x, float y, float sy = 1) {
		Transform t = Scenes.Make("Point", new Vector3(x, y, 0)).transform;
		t.localScale = new Vector3(1, sy, 1);
		return t;
	}
	/// <summary>
	/// The button is down for exactly one step and is released afterwards, so the next step sees it
	/// up again; this is what the tests treat as a fresh click.
	/// </summary>
	protected static void Tap() {
		Input.SetMouseButton(0, true);
		Frames.Step(1);
		Input.SetMouseButton(0, false);
	}
	// A level whose intro runs 3 s and whose play never ends (its pickup is out of reach).
	protected LevelLogic Level(Vector3 at) {
		Scenes.Planet();
		LevelLogic logic = Scenes.Logic(1);
		Scenes.Pickup(new Vector3(100, 50, 0));
		// Stored in the field so that helpers such as StepAt can move this player.
		player = Scenes.Player(at);
		return logic;
	}
}

public class WorldGravityTests : WorldTest {
	[Fact]
	public void RightWayUpStandsAnObjectOnTheFloor() {
		// With the centre at the origin, a rock at (-3,0) should turn its up to the left, away
		// from the centre; after it moves to (0,-4), its up should turn down on the next step, so
		// orientation is recomputed every step.
		Scenes.Make("Centre", Vector3.zero).AddComponent<GravityCentre>();
		Transform rock = Scenes.Make("Rock", new Vector3(-3, 0, 0)).AddComponent<RightWayUp>().transform;
		Frames.Step(1);
		Near(Vector3.left, rock.up);
		Near(Vector3.back, rock.forward);
		rock.position = new Vector3(0, -4, 0);
		Frames.Step(1);
		Near(Vector3.down, rock.up);
		Near(Vector3.back, rock.forward);
	}

	[Fact]
	public void EachModeGivesItsOwnUp() {
		GravityCentre g = Scenes.Make("Centre", Vector3.zero).AddComponent<GravityCentre>();
		// In the default mode, up points away from the centre. PointRepel reverses it.
		Near(Vector3.up, g.GravDir(new Vector3(0, 5, 0)));
		g.mode = GM.PointRepel;
		Near(Vector3.down, g.GravDir(new Vector3(0, 5, 0)));
		g.mode = GM.MultiPoint;
		g.pointList = new[] { At(10, 0), At(-10, 0, 5) };
		Near(Vector3.right, g.GravDir(new Vector3(1, 0, 0)));
		g.mode = GM.Plane;
		// In Plane mode the two markers form a segment. Beside the segment, up is straight off it,
		// so y 3 gives up and y -3 gives down. Past the end at (10,0), it points away from that
		// end: (13,4) minus (10,0) is (3,4), which normalizes to (0.6,0.8).
		g.pointList = new[] { At(-10, 0), At(10, 0) };
		Near(Vector3.up, g.GravDir(new Vector3(0, 3, 0)));
		Near(Vector3.down, g.GravDir(new Vector3(2, -3, 0)));
		Near(new Vector3(0.6f, 0.8f, 0), g.GravDir(new Vector3(13, 4, 0)));
		g.mode = GM.Magnetic;
		g.pointList = new[] { At(-10, -10), At(10, -10), At(10, 10), At(-10, 10) };
		Near(Vector3.left, g.GravDir(new Vector3(9, 0, 0)));
		Near(Vector3.up, g.GravDir(new Vector3(0, 12, 0)));
		g.mode = GM.Scaled;
		// A single marker with y scale 2 turns the direction at (1,4) to the diagonal, not mostly
		// up as its raw offset would give.
		g.pointList = new[] { At(0, 0, 2) };
		Near(new Vector3(1, 1, 0).normalized, g.GravDir(new Vector3(1, 4, 0)));
	}
}

public class WorldAnimationTests : WorldTest {
	[Fact]
	public void AFootThatFindsTheFloorRaisesDustAndAStep() {
		Scenes.Planet();
		player = Scenes.Player(new Vector3(0, 1.05f, 0));
		ParticleSystem dust = player.GetComponent<ParticleSystem>();
		AudioSource step = Find<SoundEffects>().FootStepSound;
		Frames.Step(1);
		// The first step on the ground should give 10 dust particles and start the footstep sound.
		Assert.Equal(10, dust.particleCount);
		Assert.True(step.isPlaying);
		// The sound is paused so that the later isPlaying check can only pass if a new step sound
		// starts.
		step.Pause();
		Transform foot = player.animController.LFoot;
		// The left foot is lifted for two steps and then put back down. That landing should add 5
		// particles (10 to 15) and replay the step sound.
		foot.position += Vector3.up * 5;
		Frames.Step(2);
		foot.position -= Vector3.up * 5;
		Frames.Step(1);
		Assert.Equal(15, dust.particleCount);
		Assert.True(step.isPlaying);
	}

	[Fact]
	public void EachStatePlaysItsClip() {
		Scenes.Planet();
		player = Scenes.Player(new Vector3(0, 1.05f, 0));
		// With the player component disabled, the states come only from the SetState calls below.
		player.enabled = false;
		CharacterAnimationController c = player.animController;
		Animation clips = c.AnimSystem;
		c.SetSpeed(5);
		c.setFlyValue(0.4f);
		CharacterState[] states = { CharacterState.Idle, CharacterState.Run, CharacterState.Fly, CharacterState.FlyLand,
			CharacterState.GrabSwing, CharacterState.Yey, CharacterState.Jump };
		// These names are parallel to states; Yey plays "Give" and Jump plays "Jump2".
		string[] names = { "Idle", "Run", "Fly", "FlyLand", "GrabSwing", "Give", "Jump2" };
		for (int i = 0; i < states.Length; i++) {
			c.SetState(states[i]);
			Frames.Step(1);
			Assert.True(clips.IsPlaying(names[i]), names[i]);
		}
		Assert.Equal(2, clips["Run"].speed);
		// Thirty steps after Jump, "Jump3" is playing, so the jump clip runs on into a second one.
		Frames.Step(30);
		Assert.True(clips.IsPlaying("Jump3"));
		c.SetState(CharacterState.GrabLand);
		Frames.Step(30);
		Assert.True(clips.IsPlaying("GrabLand"));
		Frames.Step(40);
		Assert.True(clips.IsPlaying("Idle"));
		Assert.Equal(5.23f, player.transform.position.y, 2);
		c.SetState(CharacterState.Fly);
		Frames.Step(9);
		// setFlyValue(0.4) was set earlier, and the Fly clip's normalized time should match it.
		Assert.Equal(0.4f, clips["Fly"].normalizedTime, 3);
	}
}

public class WorldTeleporterTests : WorldTest {
	/// <summary>
	/// Pad a at x 0 and pad b at x 50 are twins, and oneWay is set only on a. The follow camera is
	/// disabled and the player starts far away at x -30. One step lets everything initialise.
	/// </summary>
	void Pads(bool oneWay = false) {
		Level(new Vector3(-30, 1.05f, 0));
		Scenes.With<FollowCam2D>("Camera").enabled = false;
		Teleporter a = Scenes.Make("PadA", new Vector3(0, 20, 0)).AddComponent<Teleporter>();
		Teleporter b = Scenes.Make("PadB", new Vector3(50, 20, 0)).AddComponent<Teleporter>();
		a.Twin = b;
		b.Twin = a;
		a.oneWay = oneWay;
		Frames.Step(1);
	}
	/// <summary>
	/// Puts the player 3 above pad height at x and returns its x after one step.
	/// </summary>
	float StepAt(float x) {
		player.transform.position = new Vector3(x, 23, 0);
		Frames.Step(1);
		return player.transform.position.x;
	}

	[Fact]
	public void SteppingIntoAPadSendsThePlayerToItsTwin() {
		Pads();
		// Teleporting should also leave the follow camera's lerpSpeed at 1. Stepping at b right
		// after arriving does not send the player back.
		Assert.Equal(50, StepAt(0), 1);
		Assert.Equal(1, Find<FollowCam2D>().lerpSpeed);
		Assert.Equal(50, StepAt(50), 1);
	}

	[Fact]
	public void APadRearmsOnlyOnceThePlayerHasLeft() {
		Pads();
		StepAt(0);
		// x 55 is still inside b's range, so b stays unarmed. Only after a visit to x 60 does
		// stepping at 50 send the player back to 0.
		Assert.Equal(55, StepAt(55), 1);
		Assert.Equal(50, StepAt(50), 1);
		StepAt(60);
		Assert.Equal(0, StepAt(50), 1);
	}

	[Fact]
	public void OneWayPadsAndFlyingPlayersDoNotSend() {
		Pads(true);
		// One-way pad a does not send. Pad b is not one-way, so stepping at 50 sends the player to
		// a at 0.
		Assert.Equal(0, StepAt(0), 1);
		Assert.Equal(0, StepAt(50), 1);
		// Holding Fire2 and tapping gets the player flying, and a flying player standing on b is
		// not sent.
		Input.Hold("Fire2");
		Tap();
		Frames.Step(3);
		StepAt(70);
		Assert.True(player.IsFlying());
		Assert.Equal(50, StepAt(50), 1);
	}
}

public class WorldTutorialTests : WorldTest {
	static TutorialBox Tip(string text, int perLine = 20) {
		TutorialBox box = Scenes.With<TutorialBox>("Tutorial");
		box.text = text;
		box.CharPerLine = perLine;
		box.textMesh = box.gameObject.AddComponent<TextMesh>();
		return box;
	}
	/// <summary>
	/// Five inactive boxes share one inactive fade plane. The tests treat index 0 as the start tip,
	/// 1 as JumpControl and 2 as GlideControl.
	/// </summary>
	static TutorialBox[] Boxes() {
		GameObject fade = new GameObject("TutorialFade");
		Scenes.Shown(fade);
		fade.SetActive(false);
		TutorialBox[] boxes = new TutorialBox[5];
		for (int i = 0; i < 5; i++) {
			boxes[i] = Tip("Tip " + i);
			boxes[i].FadePlane = fade;
			boxes[i].gameObject.SetActive(false);
		}
		return boxes;
	}

	[Fact]
	public void StartTutorialOpensOnceAndClosesOnAFreshClick() {
		Scenes.Planet();
		player = Scenes.Player(new Vector3(0, 1.05f, 0));
		TutorialBox[] boxes = Boxes();
		TutorialBox box = boxes[0];
		Scenes.With<TutorialManager>("Tutorials").tutorials = boxes;
		// The start tip is still closed after 238 steps and open by step 244.
		Frames.Step(238);
		Assert.False(box.gameObject.activeSelf);
		Frames.Step(6);
		// While the tip is open, the player is locked, time is stopped and the fade alpha is 0.75.
		Assert.True(box.IsTutorialActive() && box.gameObject.activeSelf && player._Locked);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("Tip 0", box.textMesh.text);
		Assert.Equal(0.75f, box.FadePlane.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_LightColour0").a, 3);
		// Keeping the button held for 130 steps does not close the tip. The button must be
		// released and then clicked again.
		Input.SetMouseButton(0, true);
		Frames.Step(130);
		Assert.True(box.gameObject.activeSelf);
		Input.SetMouseButton(0, false);
		Frames.Step(1);
		Tap();
		Assert.False(box.gameObject.activeSelf || box.FadePlane.activeSelf || player._Locked);
		Assert.Equal(1, Time.timeScale);
		// After 300 more steps no box has reopened, so the start tip shows only once.
		Frames.Step(300);
		Assert.All(boxes, b => Assert.False(b.gameObject.activeSelf));
	}

	[Fact]
	public void ATriggerInRangeFiresItsStateFiveFramesLater() {
		Scenes.Planet();
		player = Scenes.Player(new Vector3(3, 1.05f, 0));
		// The player at x 3 is in range of this trigger but not of the one at x 40.
		Scenes.Make("Trigger", Vector3.zero).AddComponent<TutorialTrigger>().triggerState = TS.JumpControl;
		Scenes.Make("FarTrigger", new Vector3(40, 0, 0)).AddComponent<TutorialTrigger>().triggerState = TS.GlideControl;
		TutorialBox[] boxes = Boxes();
		Scenes.With<TutorialManager>("Tutorials").tutorials = boxes;
		Frames.Step(1);
		// Moving the player away after the first step does not cancel the trigger. Box 1 opens on
		// the fifth step, after three steps with it still closed.
		player.transform.position = new Vector3(-20, 1.05f, 0);
		Frames.Step(3);
		Assert.False(boxes[1].gameObject.activeSelf);
		Frames.Step(1);
		Assert.True(boxes[1].gameObject.activeSelf);
		Assert.False(boxes[2].gameObject.activeSelf);
	}

	[Fact]
	public void TextBreaksAtTheFirstSpacePastTheLineAndAtMarkers() {
		// With 20 per line, the break goes before the first space at or past the limit (index 24),
		// and that space starts the next line. In the second box, the marker and the spaces around
		// it become a plain newline.
		TutorialBox plain = Tip("aaaa bbbb cccc dddd eeee ffff"), marked = Tip("aa bb cc ** dd ee ff", 5);
		Frames.Step(1);
		Assert.Equal("aaaa bbbb cccc dddd eeee\n ffff", plain.textMesh.text);
		Assert.Equal("aa bb\n cc\ndd ee ff", marked.textMesh.text);
	}
}

public class WorldCameraTests : WorldTest {
	/// <summary>
	/// levelRuns enables or disables the level logic. The five children are created in order, so
	/// HudFrame is child 3 and Sky is child 4.
	/// </summary>
	FollowCam2D Cam(Mode mode, bool levelRuns = true) {
		Level(new Vector3(0, 1.05f, 0)).enabled = levelRuns;
		GameObject cam = Scenes.Make("Camera", new Vector3(0, 3, -10));
		cam.AddComponent<Camera>();
		foreach (string n in new[] { "Pointer", "FadePlane", "ScreenSpaceObjects", "HudFrame", "Sky" })
			Scenes.Make(n, new Vector3(0, 3, -5), cam.transform).transform.localScale = Vector3.one * 5;
		FollowCam2D f = cam.AddComponent<FollowCam2D>();
		f.mode = mode;
		return f;
	}

	[Fact]
	public void CameraOrbitsUnderItsBaseThenFollowsThePlayer() {
		Transform cam = Cam(Mode.Normal).transform, hud = cam.GetChild(3), sky = cam.GetChild(4), p = player.transform;
		Frames.Step(1);
		// After one step the camera sits under a CameraBase. HudFrame and Sky have moved onto the
		// base, which leaves 3 children. The HUD keeps scale 5, while the sky reaches 250.
		Transform b = cam.parent;
		Assert.Equal("CameraBase", b.name);
		Assert.Equal(3, cam.childCount);
		Assert.True(hud.parent == b && sky.parent == b);
		Assert.Equal(5, hud.lossyScale.x, 3);
		Assert.Equal(250, sky.lossyScale.x, 2);
		Near(new Vector3(0, 3, -100), b.position);
		// By step 36 the base circles the player: it is 5 above, 100 away horizontally, and x is
		// near -50 (100 × sin 30°). It faces the player.
		Frames.Step(35);
		Vector3 off = b.position - p.position;
		Assert.Equal(5, off.y, 2);
		Assert.Equal(100, new Vector2(off.x, off.z).magnitude, 1);
		Assert.InRange(off.x, -52, -48);
		Near(-off.normalized, b.forward);
		Frames.Step(364);
		// After the intro the base follows 6 above the player at z -100.
		Near(new Vector3(p.position.x, p.position.y + 6, -100), b.position, 0.05f);
	}

	[Fact]
	public void AfterTheIntroEachModeMovesTheBaseItsWay() {
		foreach (Mode m in new[] { Mode.Point, Mode.Twist, Mode.Locked, Mode.Free }) {
			Frames.Reset();
			Transform b = Cam(m).transform;
			Frames.Step(400);
			b = b.parent;
			Vector3 p = player.transform.position;
			if (m == Mode.Point) {
				// Point keeps the base 40 away and facing the player. Twist follows 5 above at z
				// -100. Locked stays at the start facing +z. Free ends beyond z 50.
				Assert.Equal(40, (p - b.position).magnitude, 1);
				Near((p - b.position).normalized, b.forward);
			}
			if (m == Mode.Twist) Near(new Vector3(p.x, p.y + 5, -100), b.position, 0.05f);
			if (m == Mode.Locked) {
				Near(new Vector3(0, 3, -100), b.position);
				Near(Vector3.forward, b.forward);
			}
			if (m == Mode.Free) Assert.True(b.position.z > 50, m + " " + b.position);
		}
	}

	[Fact]
	public void WithoutALevelIntroTheOrbitEndsAfterAFullTurnUnlessItSpinsForever() {
		// With the level logic off, the orbit still ends: after 420 steps the base is 5 above the
		// player, and 150 steps later Locked is back at its start.
		Transform cam = Cam(Mode.Locked, false).transform;
		Frames.Step(420);
		Assert.Equal(player.transform.position.y + 5, cam.parent.position.y, 1);
		Frames.Step(150);
		Near(new Vector3(0, 3, -100), cam.parent.position);
		Frames.Reset();
		FollowCam2D f = Cam(Mode.Normal);
		f.ForceEndlessSpin = true;
		Frames.Step(400);
		// With ForceEndlessSpin set, the base is still orbiting after 400 steps. The offset
		// (-93.97, 5, -34.2) keeps a horizontal length of 100.
		Near(player.transform.position + new Vector3(-93.97f, 5, -34.2f), f.transform.parent.position, 0.05f);
	}
}

public class WorldShadowTests : WorldTest {
	[Fact]
	public void ShadowLiesOnTheGroundUnderThePlayerDarkerWhenCloser() {
		Level(new Vector3(5, 1.05f, 0));
		Scenes.Make("Camera", new Vector3(5, 3, -20)).AddComponent<Camera>();
		DropShadow s = Scenes.Shown(Scenes.Make("Shadow", Vector3.zero)).gameObject.AddComponent<DropShadow>();
		s.ShadowOwner = player.transform;
		s.ShadowOwnerFootL = player.animController.LFoot;
		s.ShadowOwnerFootR = player.animController.RFoot;
		Material m = s.GetComponent<MeshRenderer>().sharedMaterial;
		Frames.Step(1);
		// The shadow sits on the ground at y 0 under the player and faces right.
		Near(new Vector3(player.transform.position.x, 0, 0), s.transform.position, 0.05f);
		Near(Vector3.right, s.transform.forward);
		float low = m.GetColor("_LightColour0").a;
		// Alpha is (4.5 − height) / 7, so y 1.05 gives about 0.49, and each unit of rise lowers it
		// by 1/7. At y 12 the formula goes negative and the alpha reads 0.
		Assert.Equal((4.5f - player.transform.position.y) / 7, low, 2);
		player.transform.position += Vector3.up;
		Frames.Step(1);
		Assert.Equal(low - 1 / 7f, m.GetColor("_LightColour0").a, 2);
		player.transform.position = new Vector3(5, 12, 0);
		Frames.Step(1);
		Assert.Equal(0, m.GetColor("_LightColour0").a);
		player.transform.position = new Vector3(5, 3, 0);
		// This box sits between the camera at z -20 and the player, and alpha reads 0 even though
		// y 3 alone would give 1.5/7.
		Scenes.Box("Wall", new Vector3(5, 1, -10), new Vector3(2, 2, 1));
		Frames.Step(1);
		Assert.Equal(0, m.GetColor("_LightColour0").a);
	}
}

public class WorldFinalTests : WorldTest {
	static Transform Hidden(string name) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.transform;
	}
	FinalLevelLogic Final() {
		Level(new Vector3(0, 5, 0));
		player.forceSpecial = true;
		GameObject cam = Scenes.Make("Camera", new Vector3(0, 3, -10));
		cam.AddComponent<Camera>();
		cam.AddComponent<FollowCam2D>();
		FinalLevelLogic f = Scenes.With<FinalLevelLogic>("FinalLevelLogic");
		f.BigDiamond = Scenes.Make("BigDiamond", new Vector3(0, 0, 100)).transform;
		f.particleSystem = Scenes.Shown(new GameObject("Sparkles")).gameObject.AddComponent<ParticleSystem>();
		f.credits = Hidden("Credits");
		f.credits2 = Hidden("Credits2");
		f.Robot = Scenes.Make("Robot", new Vector3(-5, 0, 0));
		f.Robot.AddComponent<Animation>();
		f.Robot.AddComponent<MoveToPoint>().TargetTrans = Scenes.Make("RobotSpot", new Vector3(-2, 0, 0)).transform;
		f.giveDiamondEffect = Scenes.With<DiamondGiveEffect>("DiamondGive");
		f.giveDiamondEffect.gameObject.AddComponent<ParticleSystem>();
		f.endMusic = Scenes.With<AudioSource>("EndMusic");
		return f;
	}
	/// <summary>
	/// Steps until the state is reached, up to frames + 3 times, and requires the count to fall
	/// within frames ± 2. For 1681, that is 1679 to 1683. If the state never comes, n ends at
	/// frames + 3 and the check fails.
	/// </summary>
	static void Reach(FinalLevelLogic f, Fin state, int frames) {
		int n = 0;
		for (; f.GetState() != state && n < frames + 3; n++) Frames.Step(1);
		Assert.InRange(n, frames - 2, frames + 2);
	}

	[Fact]
	public void FinalLevelRunsItsEndingToTheCreditsAndTheTitle() {
		FinalLevelLogic f = Final();
		Animation robot = f.Robot.GetComponent<Animation>();
		Reach(f, Fin.End, 1681);
		Assert.False(f.endMusic.isPlaying);
		Reach(f, Fin.End2, 351);
		Assert.True(f.endMusic.isPlaying);
		// At End2 the end music has started and the big diamond has moved to (0,-10,0).
		Near(new Vector3(0, -10, 0), f.BigDiamond.position);
		Reach(f, Fin.End3, 61);
		Assert.Equal(Mode.Free, Find<FollowCam2D>().mode);
		Reach(f, Fin.End4, 301);
		Assert.Equal(7, f.giveDiamondEffect.GetComponent<ParticleSystem>().particleCount);
		Assert.True(robot.IsPlaying("Awake"));
		Reach(f, Fin.End5, 181);
		Assert.Equal(1, f.particleSystem.GetComponent<Renderer>().sharedMaterial.GetColor("_LightColour0").g, 1);
		Assert.True(robot.IsPlaying("Walk"));
		Reach(f, Fin.End6, 181);
		Assert.True(robot.IsPlaying("HoldHand"));
		Near(new Vector3(-2, 0, 0), f.Robot.transform.position);
		Reach(f, Fin.Credits, 151);
		Assert.True(f.credits.gameObject.activeSelf && !f.credits2.gameObject.activeSelf);
		// Reaching Credits writes GameCompleted as 1 into this test's prefs file.
		Assert.Contains("GameCompleted\t1", File.ReadAllText(prefsPath));
		Frames.Step(95);
		Assert.True(f.credits2.gameObject.activeSelf);
		Frames.Step(560);
		// About 650 steps into the credits, no level named "Init" has loaded yet; ten steps later
		// it has.
		Assert.Equal("", Application.loadedLevelName);
		Frames.Step(10);
		Assert.Equal("Init", Application.loadedLevelName);
	}

	[Fact]
	public void DiamondsComeOneEvery21Frames() {
		DiamondGiveEffect d = Scenes.Make("Give", new Vector3(1, 2, 3)).AddComponent<DiamondGiveEffect>();
		ParticleSystem ps = d.gameObject.AddComponent<ParticleSystem>();
		// The second call leaves 3 diamonds, not 12: the counts are 1 at the first step, 2 at step
		// 22 and 3 by step 122, with none remaining.
		d.GiveDiamonds(9);
		d.GiveDiamonds(3);
		Frames.Step(1);
		Assert.Equal(1, ps.particleCount);
		Near(new Vector3(1, 2, 3), ps.emitted[0].position);
		Frames.Step(20);
		Assert.Equal(1, ps.particleCount);
		Frames.Step(1);
		Assert.Equal(2, ps.particleCount);
		Frames.Step(100);
		Assert.Equal(3, ps.particleCount);
		Assert.Equal(0, d.RemainingDiamonds());
	}

	[Fact]
	public void MoveToPointGlidesThereInASecondThenTurnsLikeTheTarget() {
		MoveToPoint m = Scenes.Make("Robot", Vector3.zero).AddComponent<MoveToPoint>();
		m.TargetTrans = Scenes.Make("Spot", new Vector3(10, 0, 0)).transform;
		m.TargetTrans.rotation = Quaternion.Euler(0, 180, 0);
		Frames.Step(1);
		m.TriggerMove();
		// Thirty steps after TriggerMove the robot is halfway, at x 5, and facing its travel
		// direction. By 70 it is done at the target, and 120 steps later it has turned to the
		// target's 180° facing.
		Frames.Step(30);
		Assert.Equal(5, m.transform.position.x, 3);
		Assert.True(m.transform.forward.x > 0.9f && !m.Done);
		Frames.Step(40);
		Assert.True(m.Done);
		Near(new Vector3(10, 0, 0), m.transform.position);
		Frames.Step(120);
		Near(Vector3.back, m.transform.forward);
	}

	[Fact]
	public void RoadObstaclesRollInPlaySendBackAndKill() {
		Final();
		RollingRoad far = Scenes.Make("Rock", new Vector3(40, 0, -490)).AddComponent<RollingRoad>();
		RollingRoad near = Scenes.Make("Boulder", new Vector3(0, 5, 15)).AddComponent<RollingRoad>();
		near.transform.localScale = Vector3.one * 4;
		Frames.Step(10);
		Near(new Vector3(40, 0, -490), far.transform.position);
		Tap();
		Frames.Step(3);
		// After the tap and 3 steps, the far rock has jumped to z 500 with a scale between 5 and
		// 25.
		Assert.Equal(500, far.transform.position.z);
		Assert.InRange(far.transform.localScale.x, 5, 25);
		Assert.True(player.alive);
		Frames.Step(1);
		// One more step kills the player, and both obstacles return to where they were placed.
		Assert.False(player.alive);
		Near(new Vector3(40, 0, -490), far.transform.position);
		Near(new Vector3(0, 5, 15), near.transform.position);
	}
}
