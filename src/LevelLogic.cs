/*
 * Runs a level as a per-frame state machine: a fading intro, play until every pickup is collected,
 * a death fade that reloads the scene, and an end fade that loads a scene chosen by finish mode.
 * Other scripts read IsIntroActive and IsInputLocked and call QuitLevel, ForceCompleteLevel or
 * SuspendLogic to change state; the timed phases share one timer and one fade material.
 */
using UnityEngine;

public class LevelLogic : MonoBehaviour 
{
	enum LevelState
	{
	
		eLevelStarting,
		eLevelPlay,
		eLevelDied,
		eLevelEnd,
		/// <summary>
		/// No case in UpdateState handles this, so the level stays frozen until player death forces
		/// eLevelDied.
		/// </summary>
		eLevelSuspectLogic,
		
		
	};
	
	enum FinishMode
	{
		eQuit,
		eFailed,
		eFinished,
		eQuitToTitle,
		
	};
	
	PickUp[] allPickups;
	public HUDToken[] Tokens;
	
	public GameObject StartText;
	public GameObject EndText;
	public GameObject FadePlane;
	
	CharacterController2D mainPlayer;
	LevelState state = LevelState.eLevelStarting;
	GameTimer gameTimer;
	
	float timer=0;
	
	FinishMode finishMode = FinishMode.eQuit;
	
	public void SuspendLogic()
	{
		state = LevelState.eLevelSuspectLogic;
	}
	
	// Use this for initialization
	void Start () 
	{
		gameTimer = (GameTimer)GameObject.FindObjectOfType(typeof(GameTimer));
		mainPlayer = (CharacterController2D)GameObject.FindObjectOfType(typeof(CharacterController2D));
		
		allPickups = (PickUp[])GameObject.FindObjectsOfType(typeof(PickUp));
		
		state = LevelState.eLevelStarting;
		
		Time.timeScale = 1;
		
	}
	
	public bool IsIntroActive()
	{
		return state == LevelState.eLevelStarting;
	}
	
	public bool IsInputLocked()
	{
		return state != LevelState.eLevelPlay;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Checked before the switch each frame, so death overrides every state, including the end
		// and suspended ones.
		if(!mainPlayer.alive)
		{
			state = LevelState.eLevelDied;
		}
		
		UpdateState ();
	}
	
	public void QuitLevel()
	{
		state = LevelState.eLevelEnd;
		finishMode = FinishMode.eQuit;
		
	}
	
	public void ForceCompleteLevel()
	{
		state = LevelState.eLevelEnd;
		finishMode = FinishMode.eQuitToTitle;
	}
	
	void UpdateState()
	{
		switch(state)
		{
			case LevelState.eLevelStarting:
			{
				UpdateLevelStart();
				break;
			}
		case LevelState.eLevelPlay:
			{
				UpdateLevelPlay();
				break;
			}
		case LevelState.eLevelDied:
			{
				UpdateDied ();
				break;
			}
		case LevelState.eLevelEnd:
			{
				
				// Freezes scaled time during the end fade; UpdateLevelEnd sets it back to 1 just
				// before loading the next scene.
				Time.timeScale = 0;
				UpdateLevelEnd();
				break;
			}
		}
	}
	
	void UpdateLevelStart()
	{
		timer += MenuTime.deltaTime;
		
		StartText.SetActive (true);
		FadePlane.SetActive (true);
		
		
		// Text scale shrinks linearly from 0.075 at timer 0 to 0.0375 at 1.5 s and 0 at 3 s, while
		// the fade alpha falls from 1 to 0.
		float lerp = 3 - timer;
		lerp = Mathf.Clamp (lerp, 0, 100);
		
		Vector3 newSize = lerp*Vector3.one *0.025f;
		
		StartText.transform.localScale = newSize;
		
		
		Color col = new Color(0,0,0,1-(timer/(3.0f)));
		FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0",col);
		
		bool tapped = false;
		if(Input.GetMouseButtonDown(0))
		{
			tapped = true;
		}
		
		if(timer>=3.0f || tapped )
		{
			FadePlane.SetActive (false);
			StartText.SetActive(false);
			state = LevelState.eLevelPlay;
			timer = 0;
		}
	}
	
	void UpdateDied()
	{
		timer += MenuTime.deltaTime;
		
		
		FadePlane.SetActive (true);
		
		
		Color col = new Color(0,0,0,((timer)/(3.0f)));
		FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0",col);
		
		bool tapped = false;
		if(Input.GetMouseButtonDown(0))
		{
			tapped = true;
		}
		
		// Respawns, then reloads the current scene so the whole level restarts from its intro.
		if(timer>=3.0f || tapped )
		{
			timer = 0;
			mainPlayer.Respawn();
			state = LevelState.eLevelStarting;
			
			Debug.Log ("die start end");
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	
	void UpdateLevelPlay()
	{
		//check count of pickups..
		int count=0;
		for(int i=0;i<allPickups.Length;i++)
		{
			if(allPickups[i].collected==true)
			{
				count++;
			}
		}
		
		// With no pickups in the scene both counts are 0, so the level ends on the first play
		// frame. Leaving eLevelPlay here also makes the unlock call run only once.
		if(count==allPickups.Length)
		{
			state = LevelState.eLevelEnd;
			finishMode = FinishMode.eFinished;
			
			LevelUnlockLogic.UnlockLevel(LevelUnlockLogic.GetCurrentLevel(), gameTimer.timer);
		}
		
		for(int i=0;i<Tokens.Length;i++)
		{
			// Lights the first count tokens: e.g. 3 of 5 collected sets tokens 0–2 on and 3–4 off.
			if(i<count)
			{
				Tokens[i].SetCollected(true);
			}
			else
			{
				Tokens[i].SetCollected(false);
			}
		}
	}
	
	void UpdateLevelEnd()
	{
		timer += MenuTime.deltaTime;
		
		if(finishMode==FinishMode.eFinished)
		{
			EndText.SetActive (true);
		}
		
		FadePlane.SetActive (true);
		
		
		Vector3 newSize = timer *Vector3.one *0.025f;
		
		EndText.transform.localScale = newSize;
		
		
		Color col = new Color(0,0,0,((timer)/(3.0f)));
		FadePlane.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_LightColour0",col);
		
		
		if(timer>=3.0f )
		{
			StartText.SetActive(false);
			Time.timeScale = 1;
			// eQuitToTitle goes to Init, eQuit to FrontEnd, and any other mode, such as eFinished,
			// to PostGame.
			if(finishMode==FinishMode.eQuitToTitle)
			{
				Application.LoadLevel ("Init");
			}
			else if (finishMode==FinishMode.eQuit)
			{
				Application.LoadLevel ("FrontEnd");
			}
			else
			{
					Application.LoadLevel ("PostGame");
			}
			
			Debug.Log ("ending start state");
		}
	}
	
	
	
	
}
