// The host's part of a run: what the Unity editor's scenes would hold, built in code on the stand-in engine.
using UnityEngine;

public static class Scenes {
	public static void Build(string name) {
		if (name == "Level1") Level1();
		else if (name == "PostGame") PostGame();
	}

	public static GameObject Make(string name, Vector3 position, Transform parent = null) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	public static BoxCollider Box(string name, Vector3 position, Vector3 size, bool trigger = false) {
		BoxCollider box = Make(name, position).AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static MeshRenderer Shown(GameObject go) {
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material();
		return r;
	}

	public static T With<T>(string name) where T : Component, new() { return new GameObject(name).AddComponent<T>(); }

	// A flat stretch of ground on a far-off planet's pole (gravity straight down, away from its centre up).
	public static GravityCentre Planet(float groundLength = 200) {
		GravityCentre centre = Make("GravityCentre", new Vector3(0, -1000, 0)).AddComponent<GravityCentre>();
		Box("Ground", new Vector3(0, -5, 0), new Vector3(groundLength, 10, 10));
		return centre;
	}

	// The player as a level needs it: body, capsule, ragdoll, animation with feet and dust, and the sounds.
	public static CharacterController2D Player(Vector3 position) {
		GameObject player = Make("Player", position);
		// Side-on, facing its run direction (+x), and on the "Ignore Raycast" layer so that its own shadow and ground rays pass it.
		player.transform.rotation = Quaternion.Euler(0, 90, 0);
		player.layer = 2;
		player.AddComponent<Rigidbody>().useGravity = false;
		player.AddComponent<CapsuleCollider>();
		player.AddComponent<ParticleSystem>();
		GameObject ragdoll = Make("Ragdoll", position, player.transform);
		Make("Torso", position, ragdoll.transform).AddComponent<Rigidbody>();
		Make("Head", position + Vector3.up * 0.7f, ragdoll.transform).AddComponent<Rigidbody>();
		CharacterAnimationController anim = player.AddComponent<CharacterAnimationController>();
		anim.AnimSystem = Make("Model", position, player.transform).AddComponent<Animation>();
		anim.LFoot = Make("LFoot", position + new Vector3(-0.2f, -0.9f, 0), player.transform).transform;
		anim.RFoot = Make("RFoot", position + new Vector3(0.2f, -0.9f, 0), player.transform).transform;
		CharacterController2D controller = player.AddComponent<CharacterController2D>();
		controller.ragdollRoot = ragdoll;
		controller.animController = anim;
		SoundEffects sounds = With<SoundEffects>("SoundEffects");
		sounds.CollectSound = Make("CollectSound", Vector3.zero, sounds.transform).AddComponent<AudioSource>();
		sounds.FootStepSound = Make("FootStepSound", Vector3.zero, sounds.transform).AddComponent<AudioSource>();
		sounds.JumpSound = Make("JumpSound", Vector3.zero, sounds.transform).AddComponent<AudioSource>();
		sounds.DieSound = Make("DieSound", Vector3.zero, sounds.transform).AddComponent<AudioSource>();
		return controller;
	}

	// The level's logic: intro and end texts, the fade plane, a HUD token per pickup and the timer.
	public static LevelLogic Logic(int tokens) {
		LevelLogic logic = With<LevelLogic>("LevelLogic");
		logic.StartText = new GameObject("StartText");
		logic.EndText = new GameObject("EndText");
		logic.EndText.SetActive(false);
		logic.FadePlane = new GameObject("FadePlane");
		Shown(logic.FadePlane);
		logic.Tokens = new HUDToken[tokens];
		for (int i = 0; i < tokens; i++) {
			GameObject token = new GameObject("Token" + i);
			Shown(token);
			logic.Tokens[i] = token.AddComponent<HUDToken>();
			logic.Tokens[i].unCollectMat = new Material();
			logic.Tokens[i].collectMat = new Material();
		}
		With<GameTimer>("GameTimer").gameObject.AddComponent<TextMesh>();
		With<ParticleEffect>("Particles").gameObject.AddComponent<ParticleSystem>();
		return logic;
	}

	public static PickUp Pickup(Vector3 position) {
		return Box("PickUp", position, Vector3.one, true).gameObject.AddComponent<PickUp>();
	}

	public static PickUp[] levelPickups = new PickUp[0];

	public static void Level1() {
		Planet();
		Player(new Vector3(0, 1.05f, 0));
		Logic(3);
		levelPickups = new PickUp[3];
		for (int i = 0; i < 3; i++) levelPickups[i] = Pickup(new Vector3(5 * i + 5, 1, 0));
	}

	public static LevelCompletionLogic PostGame() {
		LevelCompletionLogic completion = With<LevelCompletionLogic>("LevelCompletionLogic");
		completion.completionTimeText = new GameObject("CompletionTime").AddComponent<TextMesh>();
		completion.DiamondA = new GameObject("DiamondA");
		completion.DiamondB = new GameObject("DiamondB");
		completion.DiamondC = new GameObject("DiamondC");
		return completion;
	}
}
