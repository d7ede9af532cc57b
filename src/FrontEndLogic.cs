/*
 * Fades the front end in and out through the alpha of fadePlane's shared material, and shows one
 * diamond for each medal won on the current level. Enter fades from opaque to clear over 2
 * seconds, then hides the plane and moves to Run. Exit is reached only by setting the public
 * state; it fades back to opaque and stops at ExitComplete, where no update runs.
 */
using UnityEngine;

public class FrontEndLogic : MonoBehaviour {

	public enum FrontEndState
	{
		eFrontendEnter,
		eFrontendRun,
		eFrontendExit,
		eFrontendExitComplete
	}
	public GameObject fadePlane;
	public FrontEndState state;
	public GameObject DiamondA;
	public GameObject DiamondB;
	public GameObject DiamondC;

	float timer;
	// Use this for initialization
	void Start ()
	{
		state = FrontEndState.eFrontendEnter;
		DiamondA.SetActive(false);
		DiamondB.SetActive(false);
		DiamondC.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch(state)
		{
		case FrontEndState.eFrontendEnter:
			UpdateLevelStart();
			break;
		case FrontEndState.eFrontendRun:
			UpdateLevelRun();
			break;
		case FrontEndState.eFrontendExit:
			UpdateLevelEnd();
			break;
		}
		// Diamond visibility is refreshed every frame, in every state.
		if (LevelUnlockLogic.HasWonBronze(LevelUnlockLogic.GetCurrentLevel()))
			DiamondA.SetActive(true);
		else
			DiamondA.SetActive(false);
		if (LevelUnlockLogic.HasWonSilver(LevelUnlockLogic.GetCurrentLevel()))
			DiamondB.SetActive(true);
		else
			DiamondB.SetActive(false);
		if (LevelUnlockLogic.HasWonGold(LevelUnlockLogic.GetCurrentLevel()))
			DiamondC.SetActive(true);
		else
			DiamondC.SetActive(false);
	}
	void UpdateLevelStart()
	{
		timer +=Time.deltaTime;
		fadePlane.SetActive(true);
		// At 0.5 seconds the alpha is 0.75, and it reaches 0 at 2 seconds.
		float alpha = 1.0f - timer / 2.0f;
		Color newcol = new Color(0.0f, 0.0f, 0.0f, alpha);
		fadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor ("_LightColour0", newcol);
		if (timer >= 2.0f)
		{
			fadePlane.SetActive(false);
			state = FrontEndState.eFrontendRun;
			Debug.Log ("ending start state");
			timer = 0.0f;
		}
	}
	void UpdateLevelRun()
	{
		// Run keeps timer at zero, so the Exit fade starts from fully clear.
		timer = 0.0f;
	}
	void UpdateLevelEnd()
	{
		timer +=Time.deltaTime;
		fadePlane.SetActive(true);
		float alpha = timer / 2.0f;
		Color newcol = new Color(0.0f, 0.0f, 0.0f, alpha);
		fadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor ("_LightColour0", newcol);
		if (timer >= 2.0f)
		{
			state = FrontEndState.eFrontendExitComplete;
			Debug.Log ("ending start state");
			timer = 0.0f;
		}
	}
}
