/*
 * Emits diamond particles one at a time. GiveDiamonds sets a count, Update spends it one particle
 * at a time, and RemainingDiamonds reports what is left.
 */
using UnityEngine;

public class DiamondGiveEffect : MonoBehaviour {

    int _DiamondsToGive;
    int frameDelay = 0;
    
	void Start () {
	
	}

    public void GiveDiamonds(int amount)
    {
        // Replaces any count still pending rather than adding to it.
        _DiamondsToGive = amount;
    }

    public int RemainingDiamonds()
    {
        return _DiamondsToGive;
    }
    
	// Update is called once per frame
	void Update () {
        if(_DiamondsToGive>0)
        {
            if(frameDelay<=0)
            {
                // Spacing is frame-based: 20 frames count down to zero, so the next emit comes on
                // the 21st frame and the pace depends on frame rate.
                frameDelay = 20;
                _DiamondsToGive--;
                ParticleSystem system = GetComponent<ParticleSystem>();
                Color32 color = new Color32(255, 255, 255, 255);
                Vector3 direction = new Vector3(-1.5f, 10, 1);
                system.Emit(transform.position, direction, 0.75f, 2.2f, color);
            }
            else
            {
                frameDelay--;
            }
        }
	}
}
