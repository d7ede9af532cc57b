/*
 * Tests level play end to end: each test builds a scene through the Scenes helpers, advances time
 * with Frames.Step, and checks positions, materials, sounds, timer text and the loaded scene.
 * LevelFlowTests hooks Frames.LoadScene so that every load of "Level1" rebuilds the chosen layout,
 * which lets the death, quit and completion paths be followed through real reloads. The static
 * builds counter records those rebuilds. LevelMoveTests drives CharacterController2D through the
 * Horizontal axis and the Fire1 and Fire2 buttons, and measures running, flight, ledge grabs, hook
 * swings and platform riding. Many assertions sit just before or after a timed transition, so they
 * depend on exact frame counts.
 */
using UnityEngine;
using Xunit;

// A level's intro, pickups, end and death, with the scene loaded and reloaded as the game loads it.
public class LevelFlowTests : SceneTest {
	/// <summary>
	/// Counts how often the Level1 build delegate has run. It is static so it keeps counting across
	/// in-game reloads, and the only test that reads it zeroes it first.
	/// </summary>
	static int builds;

	/// <summary>
	/// Leaves the hook installed, so later reloads of Level1 rebuild the same layout and raise
	/// builds again. Other scene names build nothing. The single step lets the new objects start
	/// before callers look them up.
	/// </summary>
	static void Load(System.Action build) {
		Frames.LoadScene = name => { if (name == "Level1") { builds++; build(); } };
		Application.LoadLevel("Level1");
		Frames.Step(1);
	}

	/// <summary>
	/// Holds the left mouse button for one stepped frame. It is internal so LevelMoveTests can use
	/// it too, mainly to end the level intro.
	/// </summary>
	internal static void Tap() { Input.SetMouseButton(0, true); Frames.Step(1); Input.SetMouseButton(0, false); }
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	static Material Mat(Component c) { return c.GetComponent<MeshRenderer>().sharedMaterial; }
	/// <summary>
	/// Reads the alpha of _LightColour0 on the fade plane's material, which shows how far an intro
	/// or death fade has gone.
	/// </summary>
	static float Fade() { return Mat(Find<LevelLogic>().FadePlane.transform).GetColor("_LightColour0").a; }

	[Fact]
	public void PickupsLightTokensAndTheLastEndsTheLevel() {
		Load(Scenes.Level1);
		LevelLogic logic = Find<LevelLogic>();
		CharacterController2D player = Find<CharacterController2D>();
		GameTimer timer = Find<GameTimer>();
		PickUp first = Scenes.levelPickups[0];
		// The stick is pushed right from the start. After 119 frames the intro still locks input,
		// the player has moved at most 0.2 and the timer still reads 0, so the push has had no
		// effect.
		Input.SetAxis("Horizontal", 1);
		Frames.Step(119);
		Assert.True(logic.IsInputLocked() && logic.StartText.activeSelf);
		Assert.InRange(player.transform.position.x, 0f, 0.2f);
		Assert.InRange(Fade(), 0.32f, 0.35f);
		Assert.Equal("Time: 0", timer.GetComponent<TextMesh>().text);
		Assert.Same(logic.Tokens[0].unCollectMat, Mat(logic.Tokens[0]));

		while (!first.collected && Time.frameCount < 400) Frames.Step(1);
		// The loop waits, capped at frame 400, until the first pickup is collected. By then the
		// intro has ended on its own, the start text is hidden and the pickup is deactivated.
		Assert.False(logic.IsInputLocked() || logic.StartText.activeSelf || first.gameObject.activeSelf);
		Assert.True(Find<SoundEffects>().CollectSound.isPlaying);
		// Collecting plays the collect sound and emits exactly 40 particles. Only the first token
		// switches to its collected material.
		Assert.Equal(40, Find<ParticleEffect>().GetComponent<ParticleSystem>().particleCount);
		Assert.Same(logic.Tokens[0].collectMat, Mat(logic.Tokens[0]));
		Assert.Same(logic.Tokens[1].unCollectMat, Mat(logic.Tokens[1]));

		while (logic.EndText && !logic.EndText.activeSelf && Time.frameCount < 400) Frames.Step(1);
		// The loop waited for the end text. At that point input is locked, the third token is lit
		// and time is frozen. The best time for level 0 equals the timer exactly, here between 0.5
		// and 1.5 seconds.
		Assert.True(logic.IsInputLocked());
		Assert.Same(logic.Tokens[2].collectMat, Mat(logic.Tokens[2]));
		Assert.InRange(timer.timer, 0.5f, 1.5f);
		Assert.Equal(timer.timer, LevelUnlockLogic.GetBestLevelTime(0));
		Assert.Equal(0, Time.timeScale);
		// After the end text appears, PostGame loads between 179 and 181 frames later, and loading
		// it restores timeScale to 1.
		Frames.Step(178);
		Assert.Equal("Level1", Application.loadedLevelName);
		Frames.Step(3);
		Assert.Equal("PostGame", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
	}

	// The player stands on spikes from the start; a collider on its ragdoll torso can reach a pickup once it is dead.
	static void SpikeLevel() {
		Scenes.Planet();
		Scenes.Player(new Vector3(0, 1.05f, 0)).ragdollRoot.transform.GetChild(0).gameObject.AddComponent<BoxCollider>();
		Scenes.Logic(1);
		Scenes.Pickup(new Vector3(50, 1, 0));
		// DeathSpikes makes this 2 by 1 box, whose top is at y 0.5, lethal. The pickup at x 50 is
		// out of reach until a test moves it.
		Scenes.Box("Spikes", Vector3.zero, new Vector3(2, 1, 10)).gameObject.AddComponent<DeathSpikes>();
	}

	[Fact]
	public void SpikesKillOnlyInPlayAndDeathFadesAndReloadsTheLevel() {
		// Zeroed because builds is static and other tests also load Level1.
		builds = 0;
		Load(SpikeLevel);
		CharacterController2D player = Find<CharacterController2D>();
		// The player stands on the spikes yet is still alive at frame 175, while the intro runs.
		// It is dead by frame 185 with no tap, so the spikes only kill once the intro has ended by
		// itself.
		Frames.Step(175);
		Assert.True(player.alive);
		Assert.False(Find<SoundEffects>().DieSound.isPlaying);
		Frames.Step(10);
		Assert.False(player.alive);
		Assert.True(player.ragdollRoot.activeSelf && Find<SoundEffects>().DieSound.isPlaying);
		// On death the ragdoll becomes active, the die sound plays and the capsule collider is
		// disabled.
		Assert.False(player.GetComponent<CapsuleCollider>().enabled);

		PickUp pickup = Find<PickUp>();
		// The pickup is moved onto the ragdoll torso. Two frames later it is neither collected nor
		// deactivated, so a dead player cannot collect.
		pickup.transform.position = player.ragdollRoot.transform.GetChild(0).position;
		Frames.Step(2);
		Assert.False(pickup.collected);
		Assert.True(pickup.gameObject.activeSelf);

		Frames.Step(80);
		// About 80 frames after death the fade is about half way and no rebuild has happened yet.
		// Within 100 more frames the hooked loader has rebuilt Level1, so builds is 2, and both
		// the old reference and a fresh lookup report a living player at the spawn point.
		Assert.InRange(Fade(), 0.4f, 0.6f);
		Assert.Equal(1, builds);
		Frames.Step(100);
		Assert.Equal(2, builds);
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.True(player.alive);
		Assert.Equal(new Vector3(0, 1.05f, 0), player.transform.position);
		Assert.True(Find<CharacterController2D>().alive);

		// In the rebuilt level a tap ends the intro at once, and the spikes kill within three
		// frames. A tap while dead then reloads immediately, inside that tap's single frame, so
		// builds is 3.
		Tap();
		Frames.Step(3);
		Assert.False(Find<CharacterController2D>().alive);
		Tap();
		Assert.Equal(3, builds);

		// With no SoundEffects in the scene the spikes still start the ragdoll.
		Load(() => { SpikeLevel(); Find<SoundEffects>().gameObject.SetActive(false); });
		// 185 frames is past the point where the first run had died.
		Frames.Step(185);
		Assert.True(Find<CharacterController2D>().ragdollRoot.activeSelf);
	}

	[Fact]
	public void QuitGoesToFrontEndAndForceCompleteToInit() {
		Load(Scenes.Level1);
		Tap();
		// Quitting freezes time for at least 175 frames without showing the end text. FrontEnd
		// then loads within 10 more frames with timeScale back at 1. The best time stays at 9999,
		// so quitting records nothing.
		Find<LevelLogic>().QuitLevel();
		Frames.Step(175);
		Assert.Equal(0, Time.timeScale);
		Assert.False(Find<LevelLogic>().EndText.activeSelf);
		Frames.Step(10);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(9999, LevelUnlockLogic.GetBestLevelTime(0));

		Load(Scenes.Level1);
		Frames.Step(1);
		// Forcing completion leads to Init, not PostGame, within 185 frames.
		Find<LevelLogic>().ForceCompleteLevel();
		Frames.Step(185);
		Assert.Equal("Init", Application.loadedLevelName);
	}

	[Fact]
	public void ControlsReadStickAndButtonsAndALockClearsXAndJump() {
		// controls is constructed directly and Update is called by hand, so its input reading is
		// checked without a scene.
		controls c = new controls();
		Input.SetAxis("Horizontal", 0.3f);
		Input.SetAxis("Vertical", -0.8f);
		Input.Hold("Fire1");
		Input.Hold("Fire2");
		Frames.Step(1);
		c.Update();
		// These values pin the mapping: a 0.3 stick gives X 0.6, and a vertical of -0.8 gives Y
		// -1.
		Assert.Equal(0.6f, c.X, 4);
		Assert.Equal(-1, c.Y);
		Assert.True(c.Jump && c.GatedJump && c.fly);
		// A second Update with Fire1 still held keeps Jump but clears GatedJump, so GatedJump is
		// true only on the update where the press began.
		c.Update();
		Assert.True(c.Jump && !c.GatedJump);
		// Setting _locked zeroes X and Jump but leaves Y and fly as read.
		c._locked = true;
		c.Update();
		Assert.Equal(0, c.X);
		Assert.False(c.Jump);
		Assert.Equal(-1, c.Y);
		Assert.True(c.fly);
	}
}

// The character on the stand-in's physics and raycasts, driven through the stand-in Input.
public class LevelMoveTests : SceneTest {
	// A player facing +x on flat ground, a level logic still in its intro, one pickup far away.
	static CharacterController2D Play(bool special = false) {
		// Steps one frame so the objects start before the test drives them. The intro is still
		// running when this returns.
		Scenes.Planet();
		CharacterController2D p = Scenes.Player(new Vector3(0, 1.05f, 0));
		p.transform.rotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
		p.forceSpecial = special;
		Scenes.Logic(1);
		// The pickup at x -90 lies outside the ranges these tests travel.
		Scenes.Pickup(new Vector3(-90, 1, 0));
		Frames.Step(1);
		return p;
	}

	static void Press(string button, int frames) { Input.Hold(button); Frames.Step(frames); Input.Hold(button, false); }
	static Vector3 Pos(Component c) { return c.transform.position; }

	[Fact]
	public void RunsTurnsCoastsAndJumpsOnlyFromTheGround() {
		CharacterController2D p = Play();
		Rigidbody body = p.GetComponent<Rigidbody>();
		// The stick is held left during the intro, and after 30 frames x is still within 0 to 0.3.
		// A tap then ends the intro, and 30 more frames take the player past x -5, facing -x.
		Input.SetAxis("Horizontal", -1);
		Frames.Step(30);
		Assert.InRange(Pos(p).x, -0.01f, 0.3f);
		LevelFlowTests.Tap();
		Frames.Step(30);
		Assert.True(Pos(p).x < -5 && p.transform.forward.x < -0.9f);
		Input.SetAxis("Horizontal", 0);
		// Once the stick is released the player stops within 20 frames. The next 10 frames move it
		// less than 0.05, and it stays on the ground.
		Frames.Step(20);
		float stop = Pos(p).x;
		Frames.Step(10);
		Assert.InRange(Pos(p).x, stop - 0.05f, stop + 0.05f);
		Assert.InRange(Pos(p).y, 0.9f, 1.1f);

		AudioSource jump = Object.FindObjectOfType<SoundEffects>().JumpSound;
		Assert.False(jump.isPlaying);
		Press("Fire1", 10);
		Assert.True(Pos(p).y > 3 && jump.isPlaying);
		Frames.Step(70);
		// This press comes 70 frames after the jump, while the player is still airborne. It must
		// not jump again, so the body is still falling.
		Press("Fire1", 3);
		Assert.True(body.velocity.y < 0);
		Frames.Step(80);
		Assert.InRange(Pos(p).y, 0.9f, 1.1f);
	}

	/// <summary>
	/// Frames.Reset clears the previous scene so one test can launch several times. The optional
	/// wall at x 6 stands in the flight path. Fire2 is pressed for two frames after the intro ends,
	/// and the stick is set only after that.
	/// </summary>
	static CharacterController2D Launch(float stick, bool wall = false) {
		Frames.Reset();
		CharacterController2D p = Play();
		if (wall) Scenes.Box("Wall", new Vector3(6, 10, 0), new Vector3(2, 40, 10));
		LevelFlowTests.Tap();
		Frames.Step(20);
		Press("Fire2", 2);
		Input.SetAxis("Horizontal", stick);
		return p;
	}

	[Fact]
	public void Fire2FliesTheStickSteersAndGroundOrAWallLands() {
		CharacterController2D p = Launch(0);
		Frames.Step(60);
		// With the stick centred, the flight climbs above y 15 and drifts past x 5. The loop
		// (capped at frame 300) waits for it to end on the ground with FlyLand. Afterwards the
		// player runs normally again, at over 10 units per second to the left.
		Assert.True(p.IsFlying() && Pos(p).y > 15 && Pos(p).x > 5);
		while (p.IsFlying() && Time.frameCount < 300) Frames.Step(1);
		Frames.Step(5);
		Assert.InRange(Pos(p).y, 0.9f, 1.5f);
		Assert.True(p.animController.AnimSystem.IsPlaying("FlyLand"));
		Frames.Step(40);
		Input.SetAxis("Horizontal", -1);
		Frames.Step(20);
		Assert.True(p.GetComponent<Rigidbody>().velocity.x < -10);

		p = Launch(-1);
		Frames.Step(140);
		// Holding left steers the flight below x -10 while it is still airborne after 140 frames.
		Assert.True(p.IsFlying() && Pos(p).x < -10);

		p = Launch(0, true);
		Frames.Step(30);
		// The wall ends the flight early. Within 30 frames the player is no longer flying, is
		// still above y 10 and short of x 5.
		Assert.False(p.IsFlying());
		Assert.True(Pos(p).y > 10 && Pos(p).x < 5);
	}

	[Fact]
	public void SpecialFlightKeepsXWithin30() {
		CharacterController2D p = Play(true);
		LevelFlowTests.Tap();
		Input.SetAxis("Horizontal", 1);
		Frames.Step(150);
		// With forceSpecial, 150 frames of flight pushed right end with x between 28 and 30, so
		// the flight is held below 30.
		Assert.InRange(Pos(p).x, 28, 30);
	}

	/// <summary>
	/// Set by JumpByLedge so a test can move the ledge it built.
	/// </summary>
	static BoxCollider ledge;

	static CharacterController2D JumpByLedge(bool cantGrab) {
		Frames.Reset();
		CharacterController2D p = Play();
		// The box is centred at (4,4) and is 5.6 wide and 8 high, so its near face is at x 1.2 and
		// its top at y 8.
		ledge = Scenes.Box("Ledge", new Vector3(4, 4, 0), new Vector3(5.6f, 8, 10));
		if (cantGrab) ledge.gameObject.AddComponent<CantGrab>();
		LevelFlowTests.Tap();
		Frames.Step(5);
		Press("Fire1", 10);
		return p;
	}

	[Fact]
	public void ALedgeAheadIsGrabbedAndClimbedButNotACantGrabOne() {
		CharacterController2D p = JumpByLedge(false);
		Frames.Step(30);
		// The player hangs at y 5.5, which is 2.5 below the top. After the climb it stands at y 9,
		// with x between 1.7 and 2.5, just inside the near face at 1.2.
		Assert.InRange(Pos(p).y, 5.4f, 5.6f);
		Assert.True(p.animController.AnimSystem.IsPlaying("GrabLand"));
		Frames.Step(70);
		Assert.InRange(Pos(p).y, 8.9f, 9.1f);
		Assert.InRange(Pos(p).x, 1.7f, 2.5f);

		// A ledge that starts to move once grabbed carries the hanging player and the climb ends on its new top.
		p = JumpByLedge(false);
		Frames.Step(30);
		// Motion is added only after the grab: 6 units along +x at speed 0.5. The hanging player
		// keeps an offset of about -3.9 from the ledge centre, whose near face is at -2.8. After
		// climbing it stands 2.4 to 2.8 behind the centre.
		MovingPlatform mp = ledge.gameObject.AddComponent<MovingPlatform>();
		mp.from = Pos(ledge);
		mp.to = Pos(ledge) + new Vector3(6, 0, 0);
		mp.speed = 0.5f;
		Frames.Step(20);
		Assert.InRange(Pos(p).x - Pos(ledge).x, -4.1f, -3.7f);
		Frames.Step(50);
		Assert.InRange(Pos(p).y, 8.9f, 9.1f);
		Assert.InRange(Pos(p).x - Pos(ledge).x, -2.8f, -2.4f);

		p = JumpByLedge(true);
		Frames.Step(30);
		// With CantGrab the jump rises above y 10 with no hang and ends back on the ground at y 1,
		// not on the ledge.
		Assert.True(Pos(p).y > 10);
		Frames.Step(120);
		Assert.InRange(Pos(p).y, 0.9f, 1.1f);
	}

	[Fact]
	public void AHookInReachIsSwungOnAndAFreshJumpLetsGo() {
		CharacterController2D p = Play();
		// The hook is 7 above the start. The jump ends hanging at y 3, which is 4 below the hook,
		// and swinging right keeps that 4-unit distance.
		Vector3 hook = new Vector3(0, 7, 0);
		Scenes.Make("Hook", hook).AddComponent<GrabSwing>();
		LevelFlowTests.Tap();
		Frames.Step(5);
		Press("Fire1", 10);
		Frames.Step(30);
		Assert.InRange(Pos(p).y, 2.9f, 3.1f);
		Input.SetAxis("Horizontal", 1);
		Frames.Step(60);
		Assert.True(Pos(p).x > 2);
		Assert.InRange((hook - Pos(p)).magnitude, 3.9f, 4.1f);
		Input.SetAxis("Horizontal", 0);
		// A fresh Fire1 press lets go, and the player lands on the ground beyond x 4.
		Press("Fire1", 5);
		Frames.Step(60);
		Assert.InRange(Pos(p).y, 0.9f, 1.1f);
		Assert.True(Pos(p).x > 4);
	}

	static GameObject Platform() {
		Frames.Reset();
		Scenes.Planet();
		// The box is 1 high and centred at y 4.5, so its top is at y 5.
		return Scenes.Box("Platform", new Vector3(0, 4.5f, 0), new Vector3(4, 1, 10)).gameObject;
	}

	// A character set on the platform keeps its place on it once it has landed; returns where the platform went.
	static Vector3 Ride(GameObject platform, int frames) {
		CharacterController2D p = Scenes.Player(new Vector3(0, 6.05f, 0));
		p.transform.rotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
		// The offset is taken after 10 frames, once the rider has landed. The remaining frames
		// check that it drifts by at most 0.15.
		Frames.Step(10);
		Vector3 off = Pos(p) - Pos(platform.transform);
		Frames.Step(frames - 10);
		Assert.InRange((Pos(p) - Pos(platform.transform) - off).magnitude, 0, 0.15f);
		return Pos(platform.transform);
	}

	[Fact]
	public void EachMovingPlatformMovesAsWrittenAndCarriesItsRider() {
		MovingPlatform mp = Platform().AddComponent<MovingPlatform>();
		mp.from = new Vector3(0, 4.5f, 0);
		mp.to = new Vector3(6, 4.5f, 0);
		mp.speed = 0.25f;
		// Moving from x 0 to 6 at speed 0.25, the platform is at x 4.5 after 302 frames.
		Assert.InRange(Ride(mp.gameObject, 302).x, 4.4f, 4.6f);

		GameObject box = Platform();
		MovingObject mo = box.AddComponent<MovingObject>();
		box.AddComponent<MovingBase>();
		mo.fromTrans = Scenes.Make("From", new Vector3(-3, 4.5f, 0)).transform;
		mo.toTrans = Scenes.Make("To", new Vector3(3, 4.5f, 0)).transform;
		mo.stagger = 0.5f;
		mo.speed = 0.5f;
		// The box starts at x 0, yet after 61 frames it is within 0.1 of its From point at x -3,
		// so it starts from fromTrans.
		Assert.InRange(Ride(box, 61).x, -3.05f, -2.9f);

		wobbler w = Platform().AddComponent<wobbler>();
		w.from = Scenes.Make("From", new Vector3(0, 4.5f, 0)).transform;
		w.to = Scenes.Make("To", new Vector3(4, 4.5f, 0)).transform;
		w.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		w.MovementSpeed = 0.5f;
		w.wobbleMag = 0.1f;
		// With a linear curve over x 0 to 4 and speed 0.5, the wobbler is near the midpoint x 2
		// after 60 frames.
		Assert.InRange(Ride(w.gameObject, 60).x, 1.7f, 2.3f);

		Circulator c = Platform().AddComponent<Circulator>();
		c.wobbleMag = 0;
		c.infinateLoop = true;
		c.speed = 10;
		// The expected point is the start (0,4.5) taken relative to (0,-1000), which gives
		// (0,1004.5). That vector is rotated 61/60 degrees about z and shifted back by -1000.
		Vector3 at = Quaternion.Euler(new Vector3(0, 0, 61 / 60f)) * new Vector3(0, 1004.5f, 0) + new Vector3(0, -1000, 0);
		Assert.InRange((Ride(c.gameObject, 61) - at).magnitude, 0, 0.05f);

		// A turned circulator carries a rider that stands on it from the start (and updates first) by its first turn alone.
		Frames.Reset();
		Scenes.Planet();
		CharacterController2D p = Scenes.Player(new Vector3(0, 5.95f, 0));
		c = Scenes.Box("Platform", new Vector3(0, 4.5f, 0), new Vector3(4, 1, 10)).gameObject.AddComponent<Circulator>();
		// The platform starts turned 45 degrees. The player is created before it, and after three
		// frames it is still within 0.1 of the platform's x.
		c.transform.rotation = Quaternion.Euler(0, 0, 45);
		c.infinateLoop = true;
		c.wobbleMag = 0;
		Frames.Step(3);
		Assert.InRange(Pos(p).x - Pos(c.transform).x, -0.1f, 0.1f);
	}
}
