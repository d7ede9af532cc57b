/*
 * Tests boot, saving, medal and unlock rules, and a hidden flick sequence, all run on the stub
 * engine. Each test builds GameObjects, steps Frames, then reads LevelUnlockLogic, GameOptions,
 * PlayerPrefs or the prefs file at prefsPath. Frames.Reset followed by Boot acts as a restart, so
 * a test can tell what lives in the saved file from what lives only in memory. Flick turns letters
 * into the axis presses that DebugOptions reads.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Boot, save, medal rules and the cheat sequence.
public class BootTests : SceneTest {
	/// <summary>
	/// The checks straight after each call step no frame, so Initialise must load its state while
	/// it is being added.
	/// </summary>
	static void Boot() { new GameObject("Init").AddComponent<Initialise>(); }

	[Fact]
	public void BootLoadsASaveWrittenEarlier() {
		Boot();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(9999, LevelUnlockLogic.GetBestLevelTime(1));
		Assert.True(GameOptions.MusicOn && GameOptions.SoundOn);
		LevelUnlockLogic.UnlockLevel(1, 20);
		GameOptions.MusicOn = false;
		LevelUnlockLogic.Save();

		// The changes made after the reset (music on, a better time of 5) are not saved, so the
		// new boot must reload the file and bring back 20 and music off.
		Frames.Reset();
		GameOptions.MusicOn = true;
		LevelUnlockLogic.UnlockLevel(1, 5);
		Boot();
		Assert.Equal(20, LevelUnlockLogic.GetBestLevelTime(1));
		Assert.False(GameOptions.MusicOn);
		Assert.True(GameOptions.SoundOn);
	}

	[Fact]
	public void SaveWritesTheFileAndNewGameWipesIt() {
		LevelUnlockLogic.UnlockAllLevels();
		GameOptions.SoundOn = false;
		LevelUnlockLogic.Save();
		string saved = File.ReadAllText(prefsPath);
		// The file holds key, tab, value lines; switches are stored as 1 or 0.
		Assert.Contains("Level29\t1", saved);
		Assert.Contains("GameCompleted\t1", saved);
		Assert.Contains("Sound\t0", saved);

		// The Level29 line reads 9999 with no further Save call, so NewGame writes the file
		// itself.
		LevelUnlockLogic.NewGame();
		Assert.False(PlayerPrefs.HasKey("PerfectMoon"));
		Assert.Equal(0, LevelUnlockLogic.gameCompleted);
		Assert.Equal(9999, LevelUnlockLogic.GetBestLevelTime(29));
		Assert.Contains("Level29\t9999", File.ReadAllText(prefsPath));
	}

	[Fact]
	public void MedalsFollowTheLevelTimes() {
		LevelUnlockLogic.UnlockLevel(1, 30);
		LevelUnlockLogic.UnlockLevel(1, 40);
		Assert.Equal(30, LevelUnlockLogic.GetBestLevelTime(1));
		Assert.False(LevelUnlockLogic.HasWonGold(1));
		Assert.True(LevelUnlockLogic.HasWonSilver(1));
		Assert.Equal(2, LevelUnlockLogic.NumDiamondsSoFar());
		LevelUnlockLogic.UnlockLevel(2, 1000);
		Assert.False(LevelUnlockLogic.HasWonBronze(2));
		LevelUnlockLogic.UnlockLevel(29, 998);
		Assert.True(LevelUnlockLogic.HasWonGold(29));
		// Diamonds count medals: 2 from level 1 (silver and bronze), none for 1000 on level 2, 3
		// for gold on level 29, giving 5.
		Assert.Equal(5, LevelUnlockLogic.NumDiamondsSoFar());
	}

	[Fact]
	public void GoldTimeZeroMeansAnyFinishBelowTheCutoff() {
		// Level 0 is opened with 999 for every medal; a gold time of 0 is what the 9998 cutoff guards.
		var levels = (System.Array)typeof(LevelUnlockLogic).GetField("UnlockedLevels",
			System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		// Written back with SetValue, so the change sticks even if the element is a value type
		// that GetValue hands out as a boxed copy.
		object info = levels.GetValue(3);
		info.GetType().GetMethod("Setup").Invoke(info, new object[] { 0f, 0f, 0f, 5 });
		levels.SetValue(info, 3);
		Assert.False(LevelUnlockLogic.HasWonBronze(3));
		// 9998 does not count as a finish; 9997 does, and with medal times of 0 it wins all three
		// medals, worth 3 diamonds.
		LevelUnlockLogic.UnlockLevel(3, 9998);
		Assert.False(LevelUnlockLogic.HasWonGold(3));
		LevelUnlockLogic.UnlockLevel(3, 9997);
		Assert.True(LevelUnlockLogic.HasWonGold(3) && LevelUnlockLogic.HasWonSilver(3) && LevelUnlockLogic.HasWonBronze(3));
		Assert.Equal(3, LevelUnlockLogic.NumDiamondsSoFar());
	}

	[Fact]
	public void LevelsOpenWhenDiamondsReachTheirRequirement() {
		Assert.True(LevelUnlockLogic.IsLevelUnlocked(0));
		Assert.False(LevelUnlockLogic.IsLevelUnlocked(1));
		LevelUnlockLogic.UnlockLevel(0, 50);
		Assert.True(LevelUnlockLogic.IsLevelUnlocked(1));
		Assert.False(LevelUnlockLogic.IsLevelUnlocked(2));
		LevelUnlockLogic.UnlockAllLevels();
		Assert.Equal(90, LevelUnlockLogic.NumDiamondsSoFar());
		Assert.True(LevelUnlockLogic.IsLevelUnlocked(29));
		Assert.Equal(1, LevelUnlockLogic.gameCompleted);
	}

	/// <summary>
	/// Each letter is one frame with the axis at -1 for L or +1 for anything else, then one frame
	/// at 0 as the release.
	/// </summary>
	static void Flick(string directions) {
		foreach (char d in directions) {
			Input.SetAxis("Horizontal", d == 'L' ? -1 : 1);
			Frames.Step(1);
			Input.SetAxis("Horizontal", 0);
			Frames.Step(1);
		}
	}

	[Fact]
	public void CheatSequenceUnlocksAllOrStartsANewGame() {
		new GameObject("Debug").AddComponent<DebugOptions>();
		Frames.Step(1);
		Flick("LRLLRRLLLRRL");
		Assert.Equal(1, LevelUnlockLogic.gameCompleted);
		Assert.True(LevelUnlockLogic.IsLevelUnlocked(29));

		LevelUnlockLogic.Save();
		// The first eleven flicks again, but the twelfth is R held down: the quit and the new game
		// come only on the frame it is released.
		Flick("LRLLRRLLLRR");
		Input.SetAxis("Horizontal", 1);
		Frames.Step(3);
		Assert.False(Application.quitRequested);
		Input.SetAxis("Horizontal", 0);
		Frames.Step(1);
		Assert.True(Application.quitRequested);
		Assert.Equal(0, LevelUnlockLogic.gameCompleted);
		Frames.Reset();
		Boot();
		Assert.False(PlayerPrefs.HasKey("GameCompleted"));
	}

	[Fact]
	public void AWrongFlickSendsTheCheatBackToTheStart() {
		new GameObject("Debug").AddComponent<DebugOptions>();
		Frames.Step(1);
		// The wrong fourth flick sends matching back to the start, so the full sequence after it
		// still counts.
		Flick("LRLR" + "LRLLRRLLLRRL");
		Assert.Equal(1, LevelUnlockLogic.gameCompleted);
		LevelUnlockLogic.Init();
		// The sixth flick is wrong and the rest is not a full sequence, so nothing is unlocked or
		// wiped.
		Flick("LRLLRL" + "RRLLLRRL");
		Assert.Equal(0, LevelUnlockLogic.gameCompleted);
		Assert.False(Application.quitRequested);
	}
}
