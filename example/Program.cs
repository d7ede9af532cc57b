// The start: boots the game on the stand-in engine, loads "Level1" and plays it from standard input to "PostGame".
// Each input line is a frame count and the inputs held for those frames: "120 Horizontal=1", "10 Fire1".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main() {
		PlayerPrefs.path = "PlayerPrefs.prefs";
		Frames.Reset();
		Frames.LoadScene = Scenes.Build;
		new GameObject("Init").AddComponent<Initialise>();
		Console.WriteLine("Boot: best time on level 1 " + LevelUnlockLogic.GetBestLevelTime(0).ToString(CultureInfo.InvariantCulture)
			+ ", diamonds " + LevelUnlockLogic.NumDiamondsSoFar() + ", music " + (GameOptions.MusicOn ? "on" : "off"));
		LevelUnlockLogic.SetCurrentLevel(0);
		LevelUnlockLogic.SetCurrentLevelName("Level1");
		Application.LoadLevel("Level1");
		Frames.Step(1);

		List<string> lines = new List<string>();
		if (Console.IsInputRedirected) {
			string line;
			while ((line = Console.ReadLine()) != null) if (line.Trim() != "") lines.Add(line);
		}
		if (lines.Count == 0) {
			Input.SetAxis("Horizontal", 1);
			for (int i = 0; i < 100 && Application.loadedLevelName != "PostGame"; i++) {
				Frames.Step(60);
				Status();
			}
		}
		foreach (string line in lines) {
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Input.ReleaseAll();
			foreach (string held in words.Skip(1)) {
				string[] pair = held.Split('=');
				if (pair.Length == 2) Input.SetAxis(pair[0], float.Parse(pair[1], CultureInfo.InvariantCulture));
				else Input.Hold(held);
			}
			Frames.Step(int.Parse(words[0]));
			Status();
		}

		Frames.Step(1);
		LevelCompletionLogic completion = UnityEngine.Object.FindObjectOfType<LevelCompletionLogic>();
		if (completion) Console.WriteLine("PostGame: " + completion.completionTimeText.text);
		Console.WriteLine("Diamonds so far: " + LevelUnlockLogic.NumDiamondsSoFar());
		LevelUnlockLogic.Save();
	}

	static void Status() {
		CharacterController2D player = UnityEngine.Object.FindObjectOfType<CharacterController2D>();
		GameTimer timer = UnityEngine.Object.FindObjectOfType<GameTimer>();
		int taken = Scenes.levelPickups.Count(p => p.collected);
		Console.WriteLine("frame " + Time.frameCount
			+ "  player " + (player ? player.transform.position.ToString() : "-")
			+ "  pickups taken " + (player ? taken.ToString() : "-")
			+ "  " + (timer ? timer.GetComponent<TextMesh>().text : "-")
			+ "  scene " + Application.loadedLevelName);
	}
}
