/*
 * Static state shared across scripts: the screen mode, the win or fail outcome, the chosen
 * vehicle, elapsed play time, ring counts and a one-shot start request.
 */
using UnityEngine;

public class GameGlobals
{
	public enum GameMode
	{
		FrontEnd = 0,
		GamePlay = 1,
		Result = 2
	}

	public enum GameSubMode
	{
		Win = 0,
		Fail = 1
	}

	public enum GameVehicleMode
	{
		Fly = 0,
		Run = 1
	}

	public static GameMode mode = GameMode.FrontEnd;
	public static GameSubMode subMode;
	public static GameVehicleMode vehicleMode;
	public static float gameTime;
	public static int ringsCollected;
	public static int totalRings;
	public static bool triggerGameStart;
}
