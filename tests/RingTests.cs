/*
 * Tests for the ring game's flow, vehicles and camera. RingTest resets the static GameGlobals flow
 * state and places the main camera before each test. Player builds a gravity-free rigidbody player
 * with the parts each controller needs. RingGameTests assembles a menu with two vehicle buttons, a
 * HUD, result text, both players, a FollowCam and a GameLogicController. Its tests drive front
 * end, gameplay and result through touches and clicks. The bird, runner and camera classes check
 * movement and camera placement in isolation.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Mode = GameGlobals.GameMode;

// The ring game's flow and vehicle buttons, the bird, the quadruped and the follow camera.
public abstract class RingTest : SceneTest {
	/// <summary>
	/// xUnit creates a new instance for every test. This constructor restores the static globals,
	/// which would otherwise carry over from the previous test.
	/// </summary>
	protected RingTest() {
		GameGlobals.mode = Mode.FrontEnd;
		GameGlobals.subMode = GameGlobals.GameSubMode.Win;
		GameGlobals.vehicleMode = GameGlobals.GameVehicleMode.Fly;
		GameGlobals.triggerGameStart = false;
		Scenes.With<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);
	}

	/// <summary>
	/// speed is the starting forward (z) velocity. All four dirt slots share one ParticleSystem, so
	/// a single particleCount reflects all of them.
	/// </summary>
	protected static T Player<T>(Vector3 at, float speed = 0) where T : CameraTrackable, new() {
		GameObject go = Scenes.Make(typeof(T).Name, at);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(0, 0, speed);
		T p = go.AddComponent<T>();
		if (p is BirdController b) b.animController = go.AddComponent<Animator>();
		if (p is QuadrupedController q) {
			q.animController = go.AddComponent<Animator>();
			q.dirt1 = q.dirt2 = q.dirt3 = q.dirt4 = go.AddComponent<ParticleSystem>();
		}
		return p;
	}
	protected static Rigidbody Body(Component c) { return c.GetComponent<Rigidbody>(); }
	protected static float Anim(Component c, string name) { return c.GetComponent<Animator>().GetFloat(name); }
	/// <summary>
	/// The touch list stays in force until the next call. Touch() with no points clears it.
	/// </summary>
	protected static void Touch(params Vector2[] at) { Input.touches = at.Select(p => new Touch(p)).ToArray(); }
	protected static void Near(Vector3 expected, Vector3 actual, float within = 1e-3f) {
		Assert.True((expected - actual).magnitude < within, expected + " vs " + actual);
	}
}

public class RingGameTests : RingTest {
	GameObject hud, menu, result;
	TextMesh time, count, resultText;
	BirdController bird;
	QuadrupedController runner;
	SelectVehicleButton fly, run;
	FollowCam cam;

	/// <summary>
	/// The TextMesh is added beside the updater component, which is expected to write the HUD or
	/// result text into it.
	/// </summary>
	static TextMesh Text<T>(GameObject parent) where T : MonoBehaviour, new() {
		GameObject go = Scenes.Make(typeof(T).Name, Vector3.zero, parent.transform);
		go.AddComponent<T>();
		return go.AddComponent<TextMesh>();
	}

	SelectVehicleButton Button(GameGlobals.GameVehicleMode mode, float x) {
		// Each button is placed 4 units ahead of the camera under the menu. Its collider is what a
		// touch at the button's screen point is expected to hit.
		SelectVehicleButton b = Scenes.Make("Button", cam.transform.position + new Vector3(x, 0, 4), menu.transform).AddComponent<SelectVehicleButton>();
		b.gameObject.AddComponent<BoxCollider>();
		b.mode = mode;
		return b;
	}

	/// <summary>
	/// Both players face +x, matching the start object. The bird is the initial player and camera
	/// target, and one step lets every component initialise before the test acts.
	/// </summary>
	Collectable[] Scene(params Vector3[] rings) {
		cam = Camera.main.gameObject.AddComponent<FollowCam>();
		menu = Scenes.Make("Menu", cam.transform.position, cam.transform);
		fly = Button(GameGlobals.GameVehicleMode.Fly, -1.5f);
		run = Button(GameGlobals.GameVehicleMode.Run, 1.5f);
		hud = new GameObject("HUD");
		time = Text<UpdateGameTime>(hud);
		count = Text<UpdateRingCount>(hud);
		result = new GameObject("Result");
		resultText = Text<UpdateResultText>(result);
		bird = Player<BirdController>(Vector3.zero);
		runner = Player<QuadrupedController>(Vector3.zero);
		bird.transform.rotation = runner.transform.rotation = Quaternion.Euler(0, 90, 0);
		GameLogicController logic = Scenes.With<GameLogicController>("GameLogic");
		logic.HUDObject = hud;
		logic.MenuObject = menu;
		logic.ResultObject = result;
		logic.startPosObject = Scenes.Make("Start", Vector3.zero);
		logic.startPosObject.transform.rotation = bird.transform.rotation;
		logic.playerObject = logic.playerFlyObject = cam.targetObject = bird;
		logic.playerRunObject = runner;
		logic.gameCamera = cam;
		Collectable[] made = rings.Select(p => Scenes.Make("Ring", p).AddComponent<Collectable>()).ToArray();
		Frames.Step(1);
		return made;
	}

	/// <summary>
	/// The touch is held on the button's screen point for the given number of steps, then cleared.
	/// </summary>
	void Press(SelectVehicleButton b, int frames = 1) {
		Touch(Camera.main.WorldToScreenPoint(b.transform.position));
		Frames.Step(frames);
		Touch();
	}

	/// <summary>
	/// One step pressed and two released, which is enough to move on from the result screen.
	/// </summary>
	static void Click() {
		Input.SetMouseButton(0, true);
		Frames.Step(1);
		Input.SetMouseButton(0, false);
		Frames.Step(2);
	}

	/// <summary>
	/// Zeroing both velocities lets the next step start from rest at the new spot.
	/// </summary>
	static void Put(Component player, Vector3 at) {
		player.transform.position = at;
		player.transform.rotation = Quaternion.Euler(0, 90, 0);
		Body(player).velocity = Body(player).angularVelocity = Vector3.zero;
	}

	[Fact]
	public void FlyingThroughTheRingsWinsAndAClickGoesBackToTheMenu() {
		Collectable ring = Scene(new Vector3(114, -9, 0))[0];
		Assert.True(menu.activeSelf && !hud.activeSelf && !result.activeSelf);
		Press(fly);
		Near(new Vector3(30, 0, 0), bird.transform.position);
		Assert.False(runner.gameObject.activeSelf);
		Frames.Step(1);
		Assert.True(hud.activeSelf && !menu.activeSelf);
		Frames.Step(150);
		Assert.Equal(Mode.Result, GameGlobals.mode);
		Assert.True(result.activeSelf && !hud.activeSelf && !ring.gameObject.activeSelf);
		Assert.Equal("Well Done!\nCompletion Time: 2", resultText.text);
		Click();
		Assert.True(menu.activeSelf && !result.activeSelf && ring.gameObject.activeSelf);
		Assert.Equal(0, GameGlobals.ringsCollected);
	}

	[Fact]
	public void ARingCountsOnceAndOnlyWhenPassedWithinRange() {
		Collectable[] rings = Scene(new Vector3(36, 0, 0), new Vector3(60, -1, 9));
		Press(fly);
		Frames.Step(1);
		Assert.Equal(0, GameGlobals.ringsCollected);
		Frames.Step(150);
		Assert.Equal(1, GameGlobals.ringsCollected);
		Assert.True(!rings[0].gameObject.activeSelf && rings[1].gameObject.activeSelf);
		Assert.Equal("Rings:1/2", count.text);
		Assert.Equal("Time:87", time.text);
		Put(bird, new Vector3(62, -1, 9));
		Frames.Step(1);
		Assert.Equal(2, GameGlobals.ringsCollected);
	}

	[Fact]
	public void TimeRunsOutToAFailUnlessTheLastRingFallsOnTheFinalFrame() {
		Scene(new Vector3(0, 500, 0));
		Press(run, 3);
		Near(new Vector3(30, 0, 0), runner.transform.position, 1);
		Assert.True(!bird.gameObject.activeSelf && cam.targetObject == runner);
		Frames.Step(5410);
		Assert.Equal("You failed!", resultText.text);
		Click();
		Assert.True(GameGlobals.mode == Mode.FrontEnd && menu.activeSelf && !hud.activeSelf);
		Press(fly);
		// the last ring is counted on the last frame before 90 s; the next frame checks the timeout, then the win
		while (GameGlobals.gameTime + Time.deltaTime + Time.deltaTime <= 90) Frames.Step(1);
		// Two units from the ring at (0,500,0), within collection range.
		Put(bird, new Vector3(2, 500, 0));
		Frames.Step(1);
		// The win is not yet reported on the frame the ring is counted. It appears within the next
		// three steps with time 90.
		Assert.Equal(Mode.GamePlay, GameGlobals.mode);
		Frames.Step(3);
		Assert.Equal("Well Done!\nCompletion Time: 90", resultText.text);
	}

	[Fact]
	public void ATouchOnAVehicleButtonStartsWithThatVehicle() {
		Scene(new Vector3(0, 500, 0));
		Touch(new Vector2(5, 5));
		Frames.Step(2);
		Assert.Equal(Mode.FrontEnd, GameGlobals.mode);
		Press(run);
		Assert.Equal(Mode.GamePlay, GameGlobals.mode);
		Assert.Equal(GameGlobals.GameVehicleMode.Run, GameGlobals.vehicleMode);
		Assert.True(runner.gameObject.activeSelf && !bird.gameObject.activeSelf);
	}
}

public class RingBirdTests : RingTest {
	[Fact]
	public void TheBirdClimbsWhenFlappingAndTurnsWithOneWing() {
		// Holding a and d flaps both wings, so the bird climbs with Flap at 0.9. Releasing d
		// leaves one wing, which sets Turn to 1 and swings the bird toward −x.
		BirdController bird = Player<BirdController>(Vector3.zero, 40);
		Input.Hold("a");
		Input.Hold("d");
		Frames.Step(30);
		Assert.True(Body(bird).velocity.y > 1, "" + Body(bird).velocity);
		Assert.Equal(0.9f, Anim(bird, "Flap"), 3);
		Input.Hold("d", false);
		Frames.Step(30);
		Assert.Equal(1, Anim(bird, "Turn"));
		Assert.True(bird.transform.forward.x < -0.1f, "" + bird.transform.forward);
	}

	[Fact]
	public void SpeedAlongTheBirdsUpIsDampedNotDriven() {
		BirdController bird = Player<BirdController>(Vector3.zero, 40);
		Body(bird).velocity = new Vector3(0, 20, 40);
		Frames.Step(30);
		// Gravity, drag and the engine alone leave about 17.4 here; driving it leaves 18.2.
		Assert.InRange(Body(bird).velocity.y, 16f, 17.2f);
	}

	[Fact]
	public void EachControlMethodReadsTouchesItsOwnWay() {
		BirdController[] birds = new[] { BirdController.ControlMethod.Control2Button, BirdController.ControlMethod.ControlAnalogue,
			BirdController.ControlMethod.Control2ButtonSmooth }.Select((m, i) => {
			BirdController b = Player<BirdController>(new Vector3(i * 100, 0, 0), 40);
			b.controlMode = m;
			return b;
		}).ToArray();
		Touch(new Vector2(100, 768));
		Frames.Step(6);
		Assert.Equal(new[] { 1f, -2f, 0.4f }, birds.Select(b => (float)System.Math.Round(Anim(b, "Turn"), 1)));
		Touch(new Vector2(100, 768), new Vector2(900, 0));
		Frames.Step(60);
		Assert.Equal(new[] { 0.9f, -4.1f, 0.9f }, birds.Select(b => (float)System.Math.Round(Anim(b, "Flap"), 3)));
		Assert.Equal(-4, Anim(birds[1], "Turn"));
		Touch(Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero);
		Frames.Step(2);
		for (int i = 0; i < 3; i++) Near(new Vector3(i * 100, 0, 0), birds[i].transform.position, 3);
	}

	[Fact]
	public void GroundBelowAndWallsAheadPushTheBirdAway() {
		BirdController free = Player<BirdController>(Vector3.zero, 40);
		BirdController low = Player<BirdController>(new Vector3(100, 0, 0), 40);
		BirdController walled = Player<BirdController>(new Vector3(200, 0, 0), 40);
		Scenes.Box("Ground", new Vector3(100, -4, 50), new Vector3(10, 2, 200));
		Scenes.Box("Wall", new Vector3(200, 0, 20), new Vector3(20, 20, 2));
		Frames.Step(30);
		Assert.True(low.transform.position.y > free.transform.position.y + 1);
		Assert.True(Body(walled).velocity.z < Body(free).velocity.z - 10);
	}
}

public class RingRunnerTests : RingTest {
	static QuadrupedController OnGround() {
		// A 50×400 floor whose top is at y = 0, with the runner starting on it.
		Scenes.Box("Ground", new Vector3(0, -1, 0), new Vector3(50, 2, 400));
		return Player<QuadrupedController>(Vector3.zero);
	}

	[Fact]
	public void TheRunnerKeepsToTheFloorAndDrivesForward() {
		QuadrupedController runner = OnGround();
		Frames.Step(60);
		Assert.Equal(0, runner.transform.position.y, 2);
		Assert.True(Body(runner).velocity.z > 10);
		Assert.Equal(Body(runner).velocity.z * 0.05f, runner.GetComponent<Animator>().speed, 1);
		Assert.True(runner.GetComponent<ParticleSystem>().particleCount > 40);
	}

	[Fact]
	public void TheRunnerSteersAndJumpsOnTheFloorAndLevelsOutWithout() {
		QuadrupedController runner = OnGround();
		QuadrupedController faller = Player<QuadrupedController>(new Vector3(100, 0, 0));
		faller.transform.rotation = Quaternion.Euler(30, 0, 0);
		Input.Hold("d");
		Frames.Step(30);
		Assert.True(runner.transform.forward.x > 0.1f, "" + runner.transform.forward);
		Assert.True(faller.transform.forward.y > -0.1f, "" + faller.transform.forward);
		Assert.Equal(0, Body(faller).velocity.z);
		Assert.True(Body(faller).velocity.y < 0);
		Assert.Equal(0, faller.GetComponent<ParticleSystem>().particleCount);
		Input.Hold("a");
		Frames.Step(10);
		Assert.True(runner.transform.position.y > 1, "" + runner.transform.position);
	}
}

public class RingCameraTests : RingTest {
	[Fact]
	public void TheCameraFollowsThePlayerAndRisesOverGeometry() {
		BirdController bird = Player<BirdController>(Vector3.zero);
		bird.verticleOffset = 2;
		FollowCam cam = Camera.main.gameObject.AddComponent<FollowCam>();
		cam.targetObject = bird;
		Frames.Step(1);
		Vector3 rel = bird.GetCameraFollowPosition() - cam.transform.position;
		Assert.Equal(8, rel.magnitude, 3);
		Assert.Equal(-1.94f, rel.y, 2);
		Near(rel.normalized, cam.transform.forward);
		BoxCollider rock = Scenes.Box("Rock", cam.transform.position + Vector3.down * 3, new Vector3(4, 2, 4));
		Frames.Step(1);
		Assert.Equal(rock.bounds.max.y + 5, cam.transform.position.y, 3);
	}

	[Fact]
	public void EachFollowModePlacesAndAimsTheCameraItsWay() {
		CameraTrackable target = Scenes.Make("Target", Vector3.zero).AddComponent<CameraTrackable>();
		Rigidbody body = target.gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.velocity = new Vector3(60, 0, 0);
		Vector3 from = new Vector3(0, 10, -10);
		FollowCam[] cams = new[] { FollowCam.FollowMode.Follow_Direct, FollowCam.FollowMode.FollowFlat, FollowCam.FollowMode.FollowFlatPlusVel }.Select(m => {
			FollowCam c = Scenes.Make("Cam", from).AddComponent<FollowCam>();
			c.mode = m;
			c.targetObject = target;
			return c;
		}).ToArray();
		Frames.Step(1);
		Vector3 t = target.transform.position;
		Near(t - (t - from).normalized * 8, cams[0].transform.position);
		Near(cams[1].transform.position, cams[2].transform.position);
		Assert.Equal(1.94f, cams[1].transform.position.y - t.y, 2);
		Near((t - cams[1].transform.position).normalized, cams[1].transform.forward);
		Assert.True(cams[2].transform.forward.x > 0.05f);
	}
}
