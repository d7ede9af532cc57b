using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty scene, default time and input, a fresh saved-game file and the game's
// own static state as a boot leaves it.
public abstract class SceneTest : IDisposable {
	protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");

	protected SceneTest() {
		Frames.Reset();
		PlayerPrefs.path = prefsPath;
		GameOptions.MusicOn = GameOptions.SoundOn = true;
		LevelUnlockLogic.Init();
		LevelUnlockLogic.SetCurrentLevel(0);
		LevelUnlockLogic.LevelNames = null;
	}

	public void Dispose() { File.Delete(prefsPath); }
}
