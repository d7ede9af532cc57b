/*
 * Sets up the title scene from the completion counter: once the game has been completed, it plays
 * "Happy2" and shows the robot, and in every case it tints the particle material.
 */
using UnityEngine;

public class AlternateTitleLogic : MonoBehaviour {
	
	public Transform _Robot;
	public Animation _ManAnim;
	public Transform _Box;
	
	public ParticleSystem particles;
	
	void Start () {
        if (LevelUnlockLogic.gameCompleted>0)
        {
            _ManAnim.Play("Happy2");
            _Robot.gameObject.SetActive(true);
            // Because sharedMaterial is changed, every renderer using that material gets this
            // colour.
            particles.GetComponent<Renderer>().sharedMaterial.SetColor("_LightColour0", Color.white);
        }
        else
        {
            particles.GetComponent<Renderer>().sharedMaterial.SetColor("_LightColour0", Color.black);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
