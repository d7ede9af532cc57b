/*
 * Drives the tutorial sequence as a state machine stepped once per frame. After more than 4
 * seconds in StartState it moves to LeftRightControl; other states are set from outside through
 * TriggerTutorialState. Each state's handler compares prevState with state so that its tutorial
 * box is activated once, on the first frame after entering the state, and then records the state
 * as seen.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour 
{
    public enum TutorialState
    {
        invalid,
        StartState,
        LeftRightControl,
        JumpControl,
        JumpControl2,
        GlideControl,
        CollectDiamonds,
    }

    /// <summary>
    /// Indexed per state: 0 left-right, 1 jump, 2 glide, 3 diamonds, 4 second jump, so at least
    /// five entries are needed.
    /// </summary>
    public TutorialBox[] tutorials;

    TutorialState state;
    TutorialState prevState;

    CharacterController2D player;
    float timer;
    bool leftPressed;
    bool rightPressed;
    bool jumpPressed;
    bool hasFlown;
	// Use this for initialization
	void Start () 
    {
        player = FindObjectOfType<CharacterController2D>();
        timer = 0;
        state = TutorialState.StartState;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The timer is only set in Start and grows from then on, so it gates only the start state.
        timer += Time.deltaTime;

        switch(state)
        {
            case TutorialState.StartState:
                UpdateStartState();
                break;
            case TutorialState.LeftRightControl:
                UpdateLeftRightControl();
                break;
            case TutorialState.JumpControl:
                UpdateJumpControl();
                break;
            case TutorialState.JumpControl2:
                UpdateJumpControl2();
                break;
            case TutorialState.GlideControl:
                UpdateGlideControl();
                break;
            case TutorialState.CollectDiamonds:
                UpdateAboutDiamonds();
                break;
        }
	}

    public void TriggerTutorialState(TutorialState newState)
    {
        // Only the state changes here; the matching box opens on the next Update, when its handler
        // sees prevState differ.
        state = newState;
    }

    void UpdateStartState()
    {
        // Recording StartState here lets the LeftRightControl handler see a change on the frame
        // after the switch.
        prevState = state;
        if (timer > 4)
        {
            state = TutorialState.LeftRightControl;
        }
    }

    void UpdateLeftRightControl()
    {
        if (prevState != state)
        {
            tutorials[0].ActivateTutorial();
        }
        prevState = state;
    }
    void UpdateJumpControl()
    {
        if (prevState != state)
        {
            Debug.Log("try to activate");
            tutorials[1].ActivateTutorial();
        }

        prevState = state;
    }
    void UpdateJumpControl2()
    {
        if (prevState != state)
        {
            Debug.Log("try to activate");
            tutorials[4].ActivateTutorial();
        }

        prevState = state;
    }
    void UpdateGlideControl()
    {
        if (prevState != state)
        {
            tutorials[2].ActivateTutorial();
        }
        prevState = state;
    }

    void UpdateAboutDiamonds()
    {
        if (prevState != state)
        {
            tutorials[3].ActivateTutorial();
        }
        prevState = state;
    }
}
