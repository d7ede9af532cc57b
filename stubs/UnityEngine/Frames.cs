// Stand-in for Unity's player loop (not the real engine): the host runs frames, resets the scene and builds loaded scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Frames {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static double fixedClock;

		// Called with the scene's name after a level load has unloaded the old scene; the host builds the new one.
		public static Action<string> LoadScene;

		static IEnumerable<MonoBehaviour> Behaviours() {
			return objects.ToArray().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
		}

		static void Send(string message) {
			foreach (MonoBehaviour mb in Behaviours().ToArray())
				if (mb && mb.enabled && mb.gameObject.activeInHierarchy && mb.started) Messages.Send(mb, message);
		}

		public static void Step(int frames = 1) {
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame() {
			Input.NextFrame();
			foreach (MonoBehaviour mb in Behaviours().ToArray()) {
				if (!mb || !mb.gameObject.activeInHierarchy) continue;
				Messages.Awake(mb);
				if (mb.enabled && !mb.started) {
					mb.started = true;
					Messages.Send(mb, "Start");
				}
			}
			float frameTime = Time.timeScale / 60f;
			fixedClock += frameTime;
			while (fixedClock >= Time.fixedDeltaTime - 1e-6) {
				fixedClock -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameTime;
			Time.time += frameTime;
			Time.frameCount++;
			Send("Update");
			foreach (GameObject g in objects.ToArray())
				if (g.activeInHierarchy)
					foreach (Animation a in g.components.OfType<Animation>().ToArray())
						if (a.enabled) a.Tick(frameTime);
			Send("LateUpdate");
			Application.FinishLoad();
		}

		// Empties the scene and restores time, input, settings and the saved-game table (it is read again on next use).
		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			fixedClock = 0;
			LoadScene = null;
			Time.Reset();
			Input.Reset();
			Screen.width = 1024;
			Screen.height = 768;
			Screen.fullScreen = true;
			Application.Reset();
			Physics.Reset();
			PlayerPrefs.Forget();
			OVRTouchpad.ResetState();
			OVRManager.instance = null;
		}
	}

	public static class Time {
		public static float deltaTime = 1f / 60f, time, timeScale = 1, fixedDeltaTime = 0.02f;
		public static int frameCount;
		internal static void Reset() { deltaTime = 1f / 60f; time = 0; timeScale = 1; frameCount = 0; }
	}

	public static class Screen {
		public static int width = 1024, height = 768;
		public static bool fullScreen = true;
	}

	public static class Application {
		public static int targetFrameRate = -1;
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = "";
		public static bool quitRequested { get; private set; }
		// The build's scene list, so that levels have indices; a name not in it is added when loaded.
		public static readonly List<string> levels = new List<string>();
		static string pending;

		public static void LoadLevel(string name) { pending = name; }
		public static void LoadLevel(int index) { pending = index >= 0 && index < levels.Count ? levels[index] : ""; }
		public static void Quit() { PlayerPrefs.Save(); quitRequested = true; }

		internal static void FinishLoad() {
			if (pending == null) return;
			string name = pending;
			pending = null;
			foreach (GameObject g in Frames.objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) g.Unload();
			if (!levels.Contains(name)) levels.Add(name);
			loadedLevel = levels.IndexOf(name);
			loadedLevelName = name;
			Frames.LoadScene?.Invoke(name);
		}

		internal static void Reset() {
			targetFrameRate = -1;
			loadedLevel = 0;
			loadedLevelName = "";
			quitRequested = false;
			levels.Clear();
			pending = null;
		}
	}
}
