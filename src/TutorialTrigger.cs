/*
 * Fires a tutorial state once the player comes within Radius of this object. Entering the radius
 * latches willTrigger, then a five-frame countdown calls TriggerTutorialState and Triggered
 * prevents any repeat.
 */
using UnityEngine;
 
public class TutorialTrigger : MonoBehaviour 
{
    TutorialManager tutMan;
    CharacterController2D player;

    public TutorialManager.TutorialState triggerState;
    bool Triggered;
    bool willTrigger;
    public float Radius = 5f;
    int timer = 5;

	// Use this for initialization
	void Start () 
    {
        tutMan = FindObjectOfType<TutorialManager>();
        player = FindObjectOfType<CharacterController2D>();
	}
	

	void Update () 
    {
        if ((player.transform.position - transform.position).magnitude < Radius)
        {
            willTrigger = true;
        }
        if (willTrigger && !Triggered)
        {
            timer--;
            if (timer <= 0)
            {
                tutMan.TriggerTutorialState(triggerState);
                Triggered = true;
            }
        }
	}

    /// <summary>
    /// Draws the trigger radius as a translucent blue sphere in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0, 0, 1, 0.2f);
        Gizmos.DrawSphere(transform.position, Radius);
    }
}
