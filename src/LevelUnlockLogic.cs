/*
 * Static progress store for 30 levels. Init sets medal time thresholds and diamond requirements,
 * best times go to and from PlayerPrefs, and medal and unlock state are derived from them. Each
 * level yields 0 to 3 diamonds from its best time. A level counts as unlocked when the diamond
 * total reaches its requirement, so the Locked flag does not affect IsLevelUnlocked. MenuTime and
 * GameOptions hold related static settings.
 */
using UnityEngine;

internal struct LevelInfo
{
	
	public float GoldTime;
	public float SilverTime;
	public float BronzeTime;
	public bool Locked;
	public float BestTime;
	public int RequiredDiamonds;
	
	public void Init ()
	{
		// 9999 marks a level never finished; the checks against 9998 elsewhere treat anything
		// lower as a recorded time.
		BestTime = 9999;
		GoldTime = 100;
		SilverTime = 150;
		BronzeTime = 200;
	}
	
	/// <summary>
	/// Setup leaves BestTime and Locked as they are.
	/// </summary>
	public void Setup (float gold, float silver, float bronze, int requiredDiamonds)
	{
		GoldTime = gold;
		SilverTime = silver;
		BronzeTime = bronze;
		
		RequiredDiamonds = requiredDiamonds;
	}
	
	/// <summary>
	/// Returns diamonds with strict comparisons. For example, gold 25, silver 50 and best 30 give
	/// 2, and a best equal to 25 also gives 2. A GoldTime of 0 gives 3 for any recorded time.
	/// </summary>
	public int GetResult ()
	{
		if (GoldTime == 0 && BestTime < 9998)
			return 3;
		if (BestTime < GoldTime)
			return 3;
		if (BestTime < SilverTime)
			return 2;
		if (BestTime < BronzeTime)
			return 1;
		return 0;	
	}
}

public class MenuTime
{
	/// <summary>
	/// A fixed step of one sixtieth of a second.
	/// </summary>
	public static float deltaTime = 1.0f / 60.0f;
}

public class GameOptions
{
	public static bool MusicOn = true;
	public static bool SoundOn = true;
}

public class LevelUnlockLogic
{
	public const int maxLevels = 30;
	
	/// <summary>
	/// Array elements of a struct type are changed in place through UnlockedLevels[i]; copying one
	/// into a local and editing it would not change the table.
	/// </summary>
	static LevelInfo[] UnlockedLevels = new LevelInfo[maxLevels];
	
	static string currentLevelName;
	public static int gameCompleted;
	

	public static string[] LevelNames = null;
	
	static int currentLevelID = 0;
	
	public static void Init ()
	{
		gameCompleted = 0;
		for (int i = 0; i < maxLevels; ++i) {
			UnlockedLevels [i].Init ();
			UnlockedLevels [i].Locked = true;
		}
		
		UnlockedLevels [0].Locked = false;
		// Level 0 needs no diamonds. With all thresholds at 999, any finish under 999 seconds
		// earns it 3 diamonds.
		UnlockedLevels [0].Setup (999, 999, 999, 0);
		
		// The arguments are gold, silver, bronze and required diamonds. A bronze of 999 means any
		// finish under 999 earns at least 1.
		UnlockedLevels [1].Setup (25, 50, 999, 3);
		UnlockedLevels [2].Setup (15, 40, 999, 4);
		UnlockedLevels [3].Setup (25, 50, 999, 5);
		UnlockedLevels [4].Setup (20, 45, 999, 6);
		UnlockedLevels [5].Setup (35, 60, 999, 7);
		UnlockedLevels [6].Setup (25, 50, 999, 8);	

		UnlockedLevels [7].Setup (25, 50, 999, 9);
		UnlockedLevels [8].Setup (20, 45, 999, 10);
		UnlockedLevels [9].Setup (25, 50, 999, 11);
		UnlockedLevels [10].Setup (21, 60, 999, 12);
		UnlockedLevels [11].Setup (40, 60, 999, 14);
		UnlockedLevels [12].Setup (30, 55, 999, 16);
		UnlockedLevels [13].Setup (25, 45, 999, 18);
		UnlockedLevels [14].Setup (15, 35, 999, 20);
		UnlockedLevels [15].Setup (15, 25, 999, 22);
		UnlockedLevels [16].Setup (30, 50, 999, 24);
		UnlockedLevels [17].Setup (20, 45, 999, 26);
		UnlockedLevels [18].Setup (30, 55, 999, 28);
		UnlockedLevels [19].Setup (30, 55, 999, 30);

		UnlockedLevels [20].Setup (15, 25, 999, 32);
		UnlockedLevels [21].Setup (15, 40, 999, 34);
		UnlockedLevels [22].Setup (13, 30, 999, 36);
		UnlockedLevels [23].Setup (35, 60, 999, 38);
		UnlockedLevels [24].Setup (29, 50, 999, 40);
		UnlockedLevels [25].Setup (45, 65, 999, 45);
		UnlockedLevels [26].Setup (25, 65, 999, 50);
		UnlockedLevels [27].Setup (55, 85, 999, 55);
		UnlockedLevels [28].Setup (35, 60, 999, 60);
		// The final level needs 65 of the 90 possible diamonds.
		UnlockedLevels [29].Setup (999, 999, 999, 65);


	}

	public static float GetBestLevelTime (int id)
	{
		return UnlockedLevels [id].BestTime;
	}

	public static float GetGoldLevelTime (int id)
	{
		return UnlockedLevels [id].GoldTime;
	}

	public static float GetSilverLevelTime (int id)
	{
		return UnlockedLevels [id].SilverTime;
	}

	public static float GetBronzeLevelTime (int id)
	{
		return UnlockedLevels [id].BronzeTime;
	}


	public static void SetCurrentLevel (int id)
	{
		currentLevelID = id;
	}
	
	public static int GetCurrentLevel ()
	{
		return currentLevelID;
	}
	
	public static void SetCurrentLevelName (string name)
	{
		currentLevelName = name;
	}
	
	public static string GetCurrentLevelName ()
	{
		return currentLevelName;
	}
	
	public static bool IsLevelUnlocked (int ID)
	{
		// For example, level 1 needs 3, which finishing level 0 under 999 seconds already
		// provides.
		return UnlockedLevels [ID].RequiredDiamonds <= NumDiamondsSoFar ();
	}
	
	public static void UnlockLevel (int ID, float time)
	{
		// Only a lower time replaces the stored best.
		if (UnlockedLevels [ID].BestTime > time)
			UnlockedLevels [ID].BestTime = time;
		UnlockedLevels [ID].Locked = false;
	}

	public static void UnlockAllLevels ()
	{
		// A time of 1 beats every threshold, so each level scores 3 and the total becomes 90.
		for (int i = 0; i < maxLevels; ++i)
			UnlockLevel (i, 1);
		gameCompleted = 1;
	}
	
	public static int GetRequiredDiamonds (int ID)
	{
		return UnlockedLevels [ID].RequiredDiamonds;
	}
	
	public static int NumDiamondsSoFar ()
	{
		int diamonds = 0;
		
		// The total is recomputed over all 30 levels on each call.
		for (int ii = 0; ii < UnlockedLevels.Length; ++ii)
			diamonds += UnlockedLevels [ii].GetResult ();

		return diamonds;
	}
	
	public static bool HasWonGold (int ID)
	{
		bool ret = UnlockedLevels [ID].BestTime < UnlockedLevels [ID].GoldTime;
		// Uses the same strict comparisons and the same zero-gold rule as GetResult.
		if (UnlockedLevels [ID].GoldTime == 0 && UnlockedLevels [ID].BestTime < 9998)
			ret = true;
		return ret;
	}
	
	public static bool HasWonSilver (int ID)
	{
		bool ret = UnlockedLevels [ID].BestTime < UnlockedLevels [ID].SilverTime;
		if (UnlockedLevels [ID].GoldTime == 0 && UnlockedLevels [ID].BestTime < 9998)
			ret = true;
		return ret;
	}
	
	public static bool HasWonBronze (int ID)
	{
		bool ret = UnlockedLevels [ID].BestTime < UnlockedLevels [ID].BronzeTime;
		if (UnlockedLevels [ID].GoldTime == 0 && UnlockedLevels [ID].BestTime < 9998)
			ret = true;
		return ret;
	}
	
	
	public static void Save ()
	{
		Debug.Log ("saving");
		// Load checks for this key's presence; the shown code never reads its value.
		PlayerPrefs.SetInt ("PerfectMoon", 1234);
		
		for (int i = 0; i < maxLevels; ++i)
			PlayerPrefs.SetFloat ("Level" + i, UnlockedLevels [i].BestTime);
		
		PlayerPrefs.SetInt ("Music", GameOptions.MusicOn ? 1 : 0);
		PlayerPrefs.SetInt ("Sound", GameOptions.SoundOn ? 1 : 0);
		
		PlayerPrefs.SetInt ("GameCompleted", gameCompleted);
		
		
		PlayerPrefs.Save ();
	}
	
	public static void Load ()
	{
		if (PlayerPrefs.HasKey ("PerfectMoon")) {
			
			Debug.Log ("loading");
			
			for (int i = 0; i < maxLevels; ++i)
				UnlockedLevels [i].BestTime = PlayerPrefs.GetFloat ("Level" + i);
			
			GameOptions.MusicOn = PlayerPrefs.GetInt ("Music") > 0 ? true : false;
			GameOptions.SoundOn = PlayerPrefs.GetInt ("Sound") > 0 ? true : false;
			
			
			gameCompleted = PlayerPrefs.GetInt ("GameCompleted");
		}
	}
	
	public static void NewGame ()
	{
		for (int i = 0; i < maxLevels; ++i) {
			UnlockedLevels [i].BestTime = 9999;
		}
		
		gameCompleted = 0;
		Save ();
		// Deleting every key right after the save also removes the marker. The next Load therefore
		// skips restoring and leaves Init's defaults, and the saved music and sound settings are
		// cleared too.
		PlayerPrefs.DeleteAll ();
	}
}
