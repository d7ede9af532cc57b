/*
 * Caps the frame rate and builds the level table, then loads saved progress over it; Load restores
 * only best times and options.
 */
using UnityEngine;


public class Initialise : MonoBehaviour
{
	void Awake ()
	{
		Application.targetFrameRate = 60;
		LevelUnlockLogic.Init ();
		LevelUnlockLogic.Load ();
	}
	

	void Update ()
	{
	}
}
