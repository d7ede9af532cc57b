/*
 * Scene-level checks for small visual props, the rope, the hair and grass meshes, the galaxy, the
 * walker, the ground strip, the ray marcher, the sequencer and the VR helpers. Each test builds
 * objects through the Scenes helpers, attaches components and injects input through the Input
 * stub. It then advances time with Frames.Step and compares transforms, mesh arrays, material
 * values or component state with expected numbers. PropSceneTests reuses PropEffectTests' Near and
 * Cam. Many expected values, such as a 60 degrees-per-second rotator reaching 30 degrees after 30
 * steps, match steps of 1/60 s.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Rotators, small effects, the rope, hair and grass meshes, the galaxy and the fly camera.
public class PropEffectTests : SceneTest {
	/// <summary>
	/// The tolerance is a radius around the expected point, because the length of the difference is
	/// tested rather than each axis separately. The failure message prints the raw components of
	/// both vectors.
	/// </summary>
	internal static void Near(Vector3 e, Vector3 a, float tol = 1e-3f) {
		Assert.True((e - a).magnitude < tol, $"expected ({e.x}, {e.y}, {e.z}) got ({a.x}, {a.y}, {a.z})");
	}
	/// <summary>
	/// Rotations are compared by the angle between the two quaternions, so different Euler triples
	/// for the same orientation still pass. The object's name in the message shows which rotator
	/// failed.
	/// </summary>
	static void Turned(Transform t, float x, float y, float z) {
		Assert.True(Quaternion.Angle(t.localRotation, Quaternion.Euler(x, y, z)) < 0.3f, t.name);
	}
	/// <summary>
	/// The camera is used by tests that convert world points to screen points or need a view
	/// position.
	/// </summary>
	internal static Camera Cam(Vector3 pos) { return Scenes.Make("Camera", pos).AddComponent<Camera>(); }
	/// <summary>
	/// The new object is named after the component type, so Turned's failure message names the
	/// component under test.
	/// </summary>
	static T Add<T>(Vector3 pos = default) where T : Component, new() { return Scenes.Make(typeof(T).Name, pos).AddComponent<T>(); }

	[Fact]
	public void RotatorsTurnAtTheirRates() {
		AutoRotate auto = Add<AutoRotate>();
		auto.speed = 60;
		auto.axis = Vector3.up;
		Spinner spin = Add<Spinner>();
		spin.speed = 2;
		LevelLock lockIcon = Add<LevelLock>();
		PingPongRotator pong = Add<PingPongRotator>();
		pong.speed = 60;
		Frames.Step(30);
		Turned(auto.transform, 0, 30, 0);
		Turned(spin.transform, 0, 0, 60);
		Turned(lockIcon.transform, 0, 30, 0);
		Turned(pong.transform, 0, 0, 30);
	}

	[Fact]
	public void PingPongSwingsBackAndForthOrNaturally() {
		PingPongRotator pong = Add<PingPongRotator>(), natural = Add<PingPongRotator>();
		pong.speed = 57;
		natural.natural = true;
		natural.maxAngle = 40;
		Frames.Step(60);
		// After 60 steps the default swing is expected to be on its return leg, with state 1.
		Assert.Equal(1, pong.state);
		Turned(pong.transform, 0, 0, 44.65f - 0.95f * 12);
		Turned(natural.transform, 0, 0, Mathf.Sin(1) * 40);
		// Steps 61 to 143. By now state is back to 0 and the angle has reached −45.6 degrees.
		Frames.Step(83);
		Assert.Equal(0, pong.state);
		Turned(pong.transform, 0, 0, -45.6f);
		// This brings the total to 189 steps, so the natural rotator's phase is 3.15.
		Frames.Step(189 - 143);
		Turned(natural.transform, 0, 0, Mathf.Sin(3.15f) * 40);
	}

	[Fact]
	public void RotatorsHoldStillDuringTheIntroAndAPause() {
		Scenes.Level1();
		AutoRotate auto = Add<AutoRotate>();
		PingPongRotator pong = Add<PingPongRotator>();
		auto.speed = pong.speed = 60;
		Spinner spin = Add<Spinner>();
		Frames.Step(60);
		// Both rotators were given speed 60, yet after 60 steps of intro they must still be at
		// zero rotation.
		Turned(auto.transform, 0, 0, 0);
		Turned(pong.transform, 0, 0, 0);
		Input.SetMouseButton(0, true);
		Frames.Step(30);
		Assert.False(FindIntro());
		Quaternion a = auto.transform.localRotation, p = pong.transform.localRotation, s = spin.transform.localRotation;
		// Pong has turned more than 20 degrees since the intro ended. This shows the rotators
		// resumed, so the unchanged rotations under the pause below are meaningful.
		Assert.True(Quaternion.Angle(p, Quaternion.identity) > 20);
		Time.timeScale = 0;
		Frames.Step(10);
		// The cast gives the array one element type, because the three components have different
		// classes.
		Assert.Equal(new[] { a, p, s }, new[] { auto, pong, (Component)spin }.Select(c => c.transform.localRotation));
	}
	/// <summary>
	/// The lookup depends on the LevelLogic created by Scenes.Level1, so only the test that calls
	/// Level1 uses it.
	/// </summary>
	static bool FindIntro() { return UnityEngine.Object.FindObjectOfType<LevelLogic>().IsIntroActive(); }

	[Fact]
	public void SmallEffectsMoveScaleFlashFadeAndFace() {
		Camera cam = Cam(new Vector3(0, 0, -10));
		ArrowPointer arrow = Add<ArrowPointer>(new Vector3(1, 2, 3));
		AutoScale pulse = Add<AutoScale>();
		pulse.transform.localScale = Vector3.one * 2;
		Flash flash = Add<Flash>();
		AutoFadePlane fade = Add<AutoFadePlane>();
		// The material reference is kept so that the alpha reads after later steps go through this
		// same object.
		Material fadeMat = Scenes.Shown(fade.gameObject).sharedMaterial;
		AnimateWater water = Add<AnimateWater>();
		Scenes.Shown(water.gameObject);
		FaceCamera face = Add<FaceCamera>(new Vector3(10, 0, 0));
		SkyBox sky = Add<SkyBox>();
		Frames.Step(15);
		// After 15 steps the fade's alpha is 0.75, compared to two decimals. By the 65th step it
		// must be exactly 0.
		Assert.Equal(0.75f, fadeMat.GetColor("_LightColour0").a, 2);
		// The flash's depth is 100 after 15 steps, 1 after 65 and 100 again after 125.
		Assert.Equal(100, flash.transform.position.z);
		// The bob after 15 steps is sin(0.25) ≈ 0.247 above the start height of 2, so the phase is
		// steps/60.
		Near(new Vector3(1, 2 + Mathf.Sin(0.25f), 3), arrow.transform.position);
		// sin(1.25) ≈ 0.949, so each axis is expected at 2 × (1 + 0.0474) ≈ 2.095. This phase runs
		// five times faster than the arrow's.
		Near(Vector3.one * 2 * (1 + Mathf.Sin(1.25f) * 0.05f), pulse.transform.localScale);
		// Exact equality: _Tim must hold Time.time of the last stepped frame.
		Assert.Equal(Time.time, water.GetComponent<MeshRenderer>().material.GetFloat("_Tim"));
		// The object at (10,0,0) minus the camera at (0,0,−10) gives (10,0,10), so the expected
		// forward (1,0,1)/√2 points from the camera through the object.
		Near(new Vector3(1, 0, 1).normalized, face.transform.forward);
		cam.transform.position = new Vector3(5, 6, 7);
		Frames.Step(50);
		Assert.Equal(1, flash.transform.position.z);
		Assert.Equal(0, fadeMat.GetColor("_LightColour0").a);
		Near(new Vector3(5, 6, 7), sky.transform.position);
		// The forward is still the first direction after the camera moved to (5,6,7), so the
		// facing is not expected to follow the new camera position.
		Near(new Vector3(1, 0, 1).normalized, face.transform.forward);
		Frames.Step(60);
		Assert.Equal(100, flash.transform.position.z);
	}

	[Fact]
	public void StringHangsFromItsAnchorKeepsItsLinksAndAvoidsTheRepeller() {
		Scenes.Planet();
		Transform anchor = Scenes.Make("Anchor", new Vector3(0, 5, 0)).transform;
		Transform repel = Scenes.Make("Repel", new Vector3(0.3f, 4, 0)).transform;
		GameObject rope = Scenes.Make("String", anchor.position);
		LineRenderer line = rope.AddComponent<LineRenderer>();
		// String here is the project's rope component. A type in the global namespace is found
		// before System.String, which is brought in by the using directive.
		String s = rope.AddComponent<String>();
		s.constraintTo = anchor;
		s.RepelFrom = repel;
		s.length = 0.2f;
		Frames.Step(120);
		anchor.position = new Vector3(0, 5.2f, 0);
		Frames.Step(2);
		Assert.Equal(11, line.positionCount);
		Near(anchor.position, line.GetPosition(0));
		for (int i = 1; i < 11; i++) {
			Assert.Equal(0.2f, (line.GetPosition(i) - line.GetPosition(i - 1)).magnitude, 3);
			Assert.True(line.GetPosition(i).x < 1e-4f);
		}
		// Ten links of 0.2 hanging straight from y = 5.2 would end at 3.2, so an end below 3.4
		// means the rope hangs nearly vertical.
		Assert.True(line.GetPosition(10).y < 3.4f);
		Assert.True(Enumerable.Range(0, 11).Min(i => line.GetPosition(i).x) < -0.05f);
	}

	/// <summary>
	/// The object gets a renderer through Scenes.Shown and an empty MeshFilter, whose mesh the hair
	/// and grass generators are expected to fill.
	/// </summary>
	internal static void Meshed(GameObject go) { Scenes.Shown(go); go.AddComponent<MeshFilter>(); }

	// Five vertices and six indices a blade: root pair one size apart, tip pair along the root's normal.
	static void CheckBlades(Mesh mesh, int count, float scale, float size, Func<Vector3, bool> rootAllowed) {
		Vector3[] v = mesh.vertices;
		int[] tri = mesh.triangles;
		Color[] col = mesh.colors;
		Assert.Equal(count * 5, v.Length);
		Assert.Equal(count * 6, tri.Length);
		for (int b = 0; b < count; b++) {
			int i = b * 5;
			// root is the midpoint of the base pair and height runs from the first base vertex to
			// its tip. On a sphere of radius scale, root's length must equal scale.
			Vector3 root = (v[i] + v[i + 1]) * 0.5f, height = v[i + 2] - v[i];
			Assert.Equal(scale, root.magnitude, 3);
			Assert.True(rootAllowed(root));
			Assert.Equal(size, (v[i + 1] - v[i]).magnitude, 3);
			Near(root.normalized, height.normalized);
			// Blade height lies between half and three quarters of size. With size 0.5 that is
			// 0.25 to 0.375, widened by 1e-3.
			Assert.InRange(height.magnitude, size * 0.5f - 1e-3f, size * 0.75f + 1e-3f);
			// The second tip sits the same height above the second base vertex. v[i+4] repeats the
			// first tip, so the indices (i,i+1,i+2) and (i+1,i+3,i+4) form the blade's two
			// triangles.
			Near(v[i + 3] - v[i + 1], height);
			Assert.Equal(v[i + 2], v[i + 4]);
			Assert.Equal(new[] { i, i + 1, i + 2, i + 1, i + 3, i + 4 }, tri.Skip(b * 6).Take(6));
			// The red channel is 0 at both base vertices and 1 at the three tip vertices.
			Assert.Equal(new[] { 0f, 0, 1, 1, 1 }, col.Skip(i).Take(5).Select(c => c.r));
		}
	}

	[Fact]
	public void HairCoversTheSphereOutsideTheNoDrawNodeAndItsMatrixLags() {
		Transform node = Scenes.Make("HairNode", new Vector3(0, 1, 0)).transform, noDraw = Scenes.Make("NoDraw", new Vector3(0, -1, 0)).transform;
		GameObject hairObj = new GameObject("Hair");
		Meshed(hairObj);
		AltHair hair = hairObj.AddComponent<AltHair>();
		hair.MaxHair = 200;
		hair.scale = 2;
		hair.hairSize = 0.5f;
		hair.hairNode = node;
		hair.dontDrawNode = noDraw;
		Frames.Step(1);
		// r + node − noDraw is the blade root's distance from the no-draw point once the root is
		// placed at the node. With the node at (0,1,0) and noDraw at (0,−1,0), this excludes roots
		// within 2 of (0,−2,0).
		CheckBlades(hairObj.GetComponent<MeshFilter>().mesh, 200, 2, 0.5f, r => (r + node.position - noDraw.position).magnitude >= 2);
		Material mat = hairObj.GetComponent<MeshRenderer>().sharedMaterial;
		Frames.Step(300);
		node.position = new Vector3(1, 1, 0);
		node.rotation = Quaternion.Euler(0, 90, 0);
		Frames.Step(1);
		Near(node.position, hairObj.transform.position);
		// The rotation must match exactly, not within a tolerance.
		Assert.True(hairObj.transform.rotation == node.rotation);
		Matrix4x4 m = mat.GetMatrix("ExtraMat");
		// One step after the 1-unit move along x, the matrix's translation is (0.75,1,0), three
		// quarters of the way. m00 above 0.99 shows its rotation has barely moved toward the
		// 90-degree yaw, which would bring m00 to about 0.
		Near(new Vector3(0.75f, 1, 0), m.MultiplyPoint(Vector3.zero));
		Assert.True(m.m00 > 0.99f);
		Frames.Step(600);
		m = mat.GetMatrix("ExtraMat");
		// After 600 more steps the matrix has caught up with both position and orientation, within
		// the looser tolerances.
		Near(node.position, m.MultiplyPoint(Vector3.zero), 0.01f);
		Near(node.right, m.MultiplyVector(Vector3.right), 0.05f);
	}

	[Fact]
	public void SphereGrassStandsOnTheSphere() {
		GameObject go = new GameObject("Grass");
		Meshed(go);
		GrassGenerator grass = go.AddComponent<GrassGenerator>();
		grass.MaxGrass = 100;
		grass.scale = 3;
		grass.grassSize = 1;
		Frames.Step(1);
		// The sphere layout is checked with radius 3 and blade size 1, and every root position is
		// accepted.
		CheckBlades(go.GetComponent<MeshFilter>().mesh, 100, 3, 1, r => true);
	}

	[Fact]
	public void PlaneGrassSpreadsOverTheScaledPlane() {
		GameObject go = new GameObject("Grass");
		Meshed(go);
		go.transform.localScale = new Vector3(2, 1, 3);
		GrassGenerator grass = go.AddComponent<GrassGenerator>();
		grass.type = GrassGenerator.GrassType.plane;
		grass.MaxGrass = 50;
		Frames.Step(1);
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		Vector3[] v = mesh.vertices;
		Assert.Equal(300, v.Length);
		Assert.Equal(Enumerable.Range(0, 300), mesh.triangles);
		for (int i = 0; i < 300; i += 6) {
			Assert.True(v[i].y == 0 && Mathf.Abs(v[i].x) <= 12.5f && Mathf.Abs(v[i].z) <= 17.5f);
			Assert.Equal(5, (v[i + 1] - v[i]).magnitude, 3);
			Near(Vector3.up * 5, v[i + 2] - v[i]);
			Near(Vector3.up * 5, v[i + 4] - v[i + 3]);
			Assert.Equal(v[i + 2], v[i + 5]);
		}
		// The generator is expected to leave the transform at unit scale once it has built the
		// vertices.
		Assert.Equal(Vector3.one, go.transform.localScale);
	}

	[Fact]
	public void GalaxyPlanetsCircleAndArePulledToTheCentre() {
		UnityEngine.Random.InitState(7);
		Mesh planetMesh = new Mesh();
		GalaxyEffect galaxy = Add<GalaxyEffect>();
		galaxy.numPlanets = 5;
		galaxy.mesh = planetMesh;
		Frames.Step(1);
		Transform[] planets = UnityEngine.Object.FindObjectsOfType<MeshFilter>().Where(f => f.mesh == planetMesh).Select(f => f.transform).ToArray();
		Assert.Equal(5, planets.Length);
		Vector3[] p1 = planets.Select(t => t.position).ToArray();
		Frames.Step(1);
		Vector3[] p2 = planets.Select(t => t.position).ToArray();
		Frames.Step(1);
		for (int i = 0; i < 5; i++) {
			Vector3 v1 = p2[i] - p1[i], v2 = planets[i].position - p2[i];
			Assert.True(p1[i].z == 0 && Mathf.Abs(p1[i].x) <= 2.1f && Mathf.Abs(p1[i].y) <= 2.1f);
			Assert.Equal(Vector3.one * 0.1f, planets[i].localScale);
			Assert.Equal(0.05f, v1.magnitude, 2);
			Assert.True(Mathf.Abs(Vector3.Dot(v1.normalized, p1[i].normalized)) < 0.1f);
			// v2 − v1 is the change in displacement between steps, which must equal −0.001 times
			// the unit vector from the centre to p2.
			Near(-p2[i].normalized * 0.001f, v2 - v1, 1e-5f);
		}
	}

	[Fact]
	public void FlyCamTurnsWithTheMouseAndDrifts() {
		Screen.fullScreen = false;
		Transform fly = Add<FlyCam>().transform;
		Input.mousePosition = new Vector3(180, 384, 0);
		Frames.Step(10);
		Assert.True(Screen.fullScreen);
		Near(new Vector3(1, 0, 0), fly.position);
		Input.mousePosition = new Vector3(0, 384 + 90, 0);
		Frames.Step(10);
		Near(new Vector3(1, -0.7071f, 0.7071f), fly.position);
	}
}

// The walker, the ground strip, the ray marcher, the sequencer, the VR helpers and the Verlet rules.
public class PropSceneTests : SceneTest {
	/// <summary>
	/// Uses the same radius-style tolerance check as PropEffectTests.
	/// </summary>
	static void Near(Vector3 e, Vector3 a, float tol = 1e-3f) { PropEffectTests.Near(e, a, tol); }
	/// <summary>
	/// Replaces the whole touch list, and the list stays in force for later steps until the next
	/// call. Touch(n) with no points clears all touches for n steps.
	/// </summary>
	static void Touch(int frames, params Vector2[] at) {
		Input.touches = at.Select(p => new Touch(p)).ToArray();
		Frames.Step(frames);
	}
	/// <summary>
	/// A press at from for one step, then a release at to on the next. A tap is a swipe with from
	/// equal to to.
	/// </summary>
	static void Swipe(Vector3 from, Vector3 to) {
		Input.mousePosition = from;
		Input.SetMouseButton(0, true);
		Frames.Step(1);
		Input.mousePosition = to;
		Input.SetMouseButton(0, false);
		Frames.Step(1);
	}

	/// <summary>
	/// Reflection fills every public GameObject field of MrLegController with a new empty object
	/// named after the field. This gives the walker its feet, knees, body and eyes.
	/// </summary>
	static MrLegController Legs() {
		PropEffectTests.Cam(new Vector3(0, 0, -10));
		GameObject go = new GameObject("MrLegs");
		go.AddComponent<MeshFilter>();
		MrLegController legs = go.AddComponent<MrLegController>();
		foreach (var f in typeof(MrLegController).GetFields().Where(f => f.FieldType == typeof(GameObject)))
			f.SetValue(legs, new GameObject(f.Name));
		return legs;
	}
	/// <summary>
	/// The foot position is taken relative to the body, so the checks hold wherever the body has
	/// walked.
	/// </summary>
	static Vector3 Foot(MrLegController legs, bool left) {
		return (left ? legs.lFoot : legs.rFoot).transform.position - legs.body.transform.position;
	}
	// Where strip n of the mesh ends, in the world.
	static Vector3 End(MrLegController legs, int n) {
		Vector3[] v = legs.GetComponent<MeshFilter>().mesh.vertices;
		// Each strip takes six vertices. The midpoint of its third and fifth vertices is the
		// strip's far end, shifted by the object's position with no rotation or scale applied.
		return (v[n * 6 + 2] + v[n * 6 + 4]) * 0.5f + legs.transform.position;
	}

	[Fact]
	public void TouchesMoveTheWalkersFeetAndTheBodyFollows() {
		MrLegController legs = Legs();
		Frames.Step(5);
		Near(new Vector3(-1, -1, 0), Foot(legs, false));
		Near(new Vector3(1, -1, 0), Foot(legs, true));
		Touch(1, new Vector2(300, 384));
		Touch(1, new Vector2(290, 384));
		Touch(60);
		Near(new Vector3(-2, -1, 0), Foot(legs, false));
		Near(new Vector3(1, -1, 0), Foot(legs, true));
		// 42 indices are seven strips of six, one for each part in the order listed below.
		Assert.Equal(42, legs.GetComponent<MeshFilter>().mesh.triangles.Length);
		GameObject[] parts = { legs.rKnee, legs.rFoot, legs.lKnee, legs.lFoot, legs.body, legs.lEye, legs.rEye };
		for (int n = 0; n < 7; n++) Near(parts[n].transform.position, End(legs, n));
		// The left eye must sit above the body and to the left of the right eye.
		Assert.True(legs.lEye.transform.position.y > legs.body.transform.position.y && legs.lEye.transform.position.x < legs.rEye.transform.position.x);
	}

	[Fact]
	public void EachHalfDrivesItsOwnFootWithinReach() {
		MrLegController legs = Legs();
		Touch(1, new Vector2(400, 384), new Vector2(600, 384));
		Touch(1, new Vector2(200, 384), new Vector2(600, 379));
		Touch(60);
		Near(new Vector3(-2.5f, -1, 0), Foot(legs, false));
		Near(new Vector3(1, -1.5f, 0), Foot(legs, true));
		Touch(1, new Vector2(700, 300));
		Touch(1, new Vector2(700, 310));
		// −9 lies below any foot height, so after the loop top is the highest point the foot
		// reached.
		float top = -9;
		for (int i = 0; i < 30; i++) {
			Touch(1);
			top = Mathf.Max(top, Foot(legs, true).y);
		}
		Assert.InRange(top, -0.8f, -0.7f);
		Assert.Equal(1, Foot(legs, true).x, 3);
	}

	[Fact]
	public void AFootInsideALeggyBoxPushesItAway() {
		MrLegController legs = Legs();
		Frames.Step(5);
		Rigidbody[] boxes = new[] { legs.rFoot.transform.position + Vector3.left * 0.3f, legs.lFoot.transform.position + Vector3.right * 0.3f, new Vector3(10, 10, 0) }
			.Select(p => {
				Rigidbody body = Scenes.Box("Leggy", p, Vector3.one).gameObject.AddComponent<Rigidbody>();
				body.useGravity = false;
				body.gameObject.AddComponent<LeggyPhysical>().mrLegs = legs;
				return body;
			}).ToArray();
		Frames.Step(3);
		Assert.True(boxes[0].velocity.x < -1 && boxes[1].velocity.x > 1);
		Near(Vector3.zero, boxes[0].angularVelocity);
		Near(Vector3.zero, boxes[1].angularVelocity);
		Assert.Equal(Vector3.zero, boxes[2].velocity);
	}

	[Fact]
	public void VerletParticlesLockToTheGroundAndStayInBounds() {
		var p = new VerletParticle { m_CurrentPos = new Vector3(1, 0.1f, 0), m_OldPos = new Vector3(0.9f, 0.3f, 0) };
		p.Update();
		p.Update();
		Assert.True(p.collisionLock);
		Near(new Vector3(1.099f, 0, 0), p.lockPosition);
		p.m_OldPos = p.m_CurrentPos = new Vector3(30, 60, 0);
		p.Update();
		Assert.False(p.collisionLock);
		Near(new Vector3(25, 50, 0), p.m_CurrentPos);
		p.m_CurrentPos = new Vector3(-30, 12, 0);
		p.m_OldPos = new Vector3(-30, 10, 0);
		p.Update();
		Near(new Vector3(-25, 12.5f, 0), p.m_CurrentPos);

		var group = new VerletSystem();
		group.Init(0, 2, 1);
		VerletParticle a = group.m_Particles[0], b = group.m_Particles[1];
		a.m_CurrentPos = new Vector3(0, -0.5f, 0);
		a.collisionLock = true;
		a.lockPosition = new Vector3(2, 0, 0);
		b.m_CurrentPos = Vector3.up;
		group.FudgeGroupParticleUpdate();
		Near(new Vector3(2, 0, 0), a.m_CurrentPos);
		Near(new Vector3(0, 1.5f, 0), b.m_CurrentPos);
	}

	[Fact]
	public void ConstraintsSplitTheCorrectionByMass() {
		var a = new VerletParticle { m_Mass = 1 };
		var b = new VerletParticle { m_Mass = 3, m_CurrentPos = new Vector3(2, 0, 0) };
		var link = new VerletConstraint();
		link.Init(a, b, 1);
		link.Update();
		Near(new Vector3(0.75f, 0, 0), a.m_CurrentPos);
		Near(new Vector3(1.75f, 0, 0), b.m_CurrentPos);
		b.m_Mass = 1;
		link.m_Length = 2;
		link.Update();
		Near(new Vector3(0.25f, 0, 0), a.m_CurrentPos);
		Near(new Vector3(2.25f, 0, 0), b.m_CurrentPos);
	}

	[Fact]
	public void TouchesPushTheGroundStripAndSpringsPullItBack() {
		Camera cam = PropEffectTests.Cam(new Vector3(0, 0, -5));
		GameObject go = new GameObject("Terrain");
		go.AddComponent<MeshFilter>();
		go.AddComponent<Terrain2D>();
		Frames.Step(1);
		Mesh mesh = go.GetComponent<MeshFilter>().mesh;
		Near(new Vector3(-0.5f, 0, 0), mesh.vertices[6 * 15]);
		Vector2 end = cam.WorldToScreenPoint(new Vector3(-2, 0, 0)), mid = cam.WorldToScreenPoint(Vector3.zero);
		// Touches 10 pixels below the screen points of x = −2 and x = 0 are held for ten steps.
		Touch(10, end + new Vector2(0, -10), mid + new Vector2(0, -10));
		Vector3[] v = mesh.vertices;
		float peak = v[6 * 20].y;
		// The middle vertex must rise above 0.05, and quad 1's start must shift right of its rest
		// x of −1.9. The outer ends must stay at −2 and 2.
		Assert.True(peak > 0.05f && v[6].x > -1.9f);
		Near(new Vector3(-2, 0, 0), v[0]);
		Near(new Vector3(2, 0, 0), v[6 * 39 + 4]);
		for (int k = 0; k < 40; k++) {
			int i = 6 * k;
			// Layout of each quad: top vertices lie one unit above their base vertex, and vertices
			// 3 and 5 repeat 2 and 0. Each quad's right base vertex equals the next quad's left
			// one.
			Assert.True(v[i + 1] == v[i] + Vector3.up && v[i + 5] == v[i] && v[i + 2] == v[i + 4] + Vector3.up && v[i + 3] == v[i + 2]);
			if (k < 39) Assert.Equal(v[i + 4], v[i + 6]);
		}
		Touch(600);
		// After 600 steps without touches, the peak must sink to at most 60% of its pushed height
		// without going below 0.
		Assert.InRange(mesh.vertices[6 * 20].y, 0, peak * 0.6f);
	}

	[Fact]
	public void RayMarcherDrawsTheHeightFieldFromTheMainCamera() {
		Camera cam = PropEffectTests.Cam(new Vector3(0.6f, 3, 0));
		Texture2D source = new Texture2D(16, 16);
		for (int y = 0; y < 16; y++) source.SetPixel(0, y, Color.white);
		GameObject screen = new GameObject("Screen");
		Material mat = Scenes.Shown(screen).sharedMaterial;
		RayTracer tracer = screen.AddComponent<RayTracer>();
		tracer.SourceTexture = source;
		Frames.Step(1);
		Texture2D back = tracer.backBuffer;
		Assert.True(back.width == 32 && back.height == 32 && mat.mainTexture == back);
		Assert.True(back.GetPixel(16, 16).r > 0.9f);
		Assert.True(back.GetPixel(16, 0).r < 0.7f && back.GetPixel(16, 0).r > 0.3f);
		Assert.Equal(0, back.GetPixel(0, 16).r);
		Assert.Equal(0, back.GetPixel(31, 16).r);
		cam.transform.position = new Vector3(10.6f, 3, 0);
		Frames.Step(1);
		Assert.Equal(0, back.GetPixel(16, 16).r);
	}

	[Fact]
	public void ToggledSquaresPlayAtTheirStepOncePerBar() {
		Camera cam = PropEffectTests.Cam(Vector3.zero);
		int[,] squares = { { 2, 0 }, { 5, 1 }, { 0, 0 }, { 7, 1 } };
		var buttons = new SquareToggleButton[4];
		for (int i = 0; i < 4; i++) {
			buttons[i] = Scenes.Make("Square", new Vector3(2 * i - 3, 0, 10)).AddComponent<SquareToggleButton>();
			buttons[i].ID = squares[i, 0];
			buttons[i].SampleID = squares[i, 1];
		}
		Frames.Step(1);
		Vector3 At(int i, float dx, float dy) { return cam.WorldToScreenPoint(buttons[i].transform.position) + new Vector3(dx, dy, 0); }
		// The tap offsets probe the hit area. (4,−4) and −4.9 pixels hit, while 5.1 pixels misses.
		// Square 3 is tapped twice, so it ends untoggled.
		Swipe(At(0, 4, -4), At(0, 4, -4));
		Swipe(At(1, -4.9f, 0), At(1, -4.9f, 0));
		Swipe(At(2, 5.1f, 0), At(2, 5.1f, 0));
		Swipe(At(3, 0, 0), At(3, 0, 0));
		Swipe(At(3, 0, 0), At(3, 0, 0));
		Assert.Equal(new[] { true, true, false, false }, buttons.Select(b => b.toggled));
		// Toggled squares are drawn at scale 0.5 and untoggled ones at 0.25.
		Assert.Equal(new[] { 0.5f, 0.5f, 0.25f, 0.25f }, buttons.Select(b => b.transform.localScale.x));

		Sequencer seq = new GameObject("Sequencer").AddComponent<Sequencer>();
		AudioSource[] sounds = { seq.sound0 = seq.gameObject.AddComponent<AudioSource>(), seq.sound1 = new GameObject("Sound1").AddComponent<AudioSource>() };
		var played = new[] { new System.Collections.Generic.List<int>(), new System.Collections.Generic.List<int>() };
		for (int frame = 1; frame <= 240; frame++) {
			Frames.Step(1);
			for (int s = 0; s < 2; s++)
				if (sounds[s].isPlaying) { played[s].Add(frame); sounds[s].Pause(); }
		}
		Assert.Equal(2, played[0].Count);
		Assert.Equal(2, played[1].Count);
		// The square with ID 2 plays sample 0 near frame 30, and the square with ID 5 plays sample
		// 1 near frame 75. The untoggled IDs 0 and 7 play nothing. Each sample repeats about every
		// 120 frames.
		Assert.InRange(played[0][0], 30, 31);
		Assert.InRange(played[1][0], 75, 76);
		Assert.InRange(played[0][1] - played[0][0], 119, 121);
		Assert.InRange(played[1][1] - played[1][0], 119, 121);
	}

	[Fact]
	public void PadXTogglesChromaticAberration() {
		OVRManager manager = new GameObject("OVRManager").AddComponent<OVRManager>();
		manager.chromatic = true;
		new GameObject("Aberration").AddComponent<OVRChromaticAberration>();
		Frames.Step(1);
		Assert.False(manager.chromatic);
		Input.Hold("X");
		Frames.Step(2);
		Assert.True(manager.chromatic);
		Input.Hold("X", false);
		Frames.Step(1);
		Input.Hold("X");
		Frames.Step(1);
		Assert.False(manager.chromatic);
	}

	[Fact]
	public void TouchpadHelperSurvivesLoadsAndHearsTapsAndSwipes() {
		OVRTouchpadHelper helper = new GameObject("Touchpad").AddComponent<OVRTouchpadHelper>();
		GameObject other = new GameObject("Other");
		Frames.Step(1);
		var heard = new System.Collections.Generic.List<OVRTouchpad.TouchEvent>();
		OVRTouchpad.TouchHandler += (s, e) => heard.Add(((OVRTouchpad.TouchArgs)e).TouchType);
		Application.LoadLevel("VRScene");
		Frames.Step(1);
		Assert.True(helper && !other);
		Vector3 p = new Vector3(100, 100, 0);
		Swipe(p, p + new Vector3(6, 7, 0));
		Swipe(p, p + new Vector3(60, 20, 0));
		Swipe(p, p + new Vector3(-10, -60, 0));
		Assert.Equal(new[] { OVRTouchpad.TouchEvent.SingleTap, OVRTouchpad.TouchEvent.Right, OVRTouchpad.TouchEvent.Down }, heard);
		// Reflection reads the private static event field to confirm the helper itself is one of
		// its subscribers.
		var handler = (Delegate)typeof(OVRTouchpad).GetField("TouchHandler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		Assert.Contains(handler.GetInvocationList(), d => d.Target == helper);
		Input.SetMouseButton(0, true);
		Frames.Step(1);
		helper.gameObject.SetActive(false);
		helper.gameObject.SetActive(true);
		Input.SetMouseButton(0, false);
		Frames.Step(1);
		// A press that spans disabling and re-enabling the helper must add no event to the three
		// already heard.
		Assert.Equal(3, heard.Count);
	}
}
