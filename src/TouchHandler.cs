/*
 * Forwards mouse presses and releases to a BaseButton hit by a ray cast along the main camera's
 * forward axis, not toward the cursor. A press also plays this object's AudioSource when
 * GameOptions.SoundOn is set.
 */
using UnityEngine;

public class TouchHandler : MonoBehaviour
{
	void Start()
	{
		// The object deactivates itself at start, so Update runs only after something reactivates
		// it.
		this.gameObject.SetActive(false);
	}

    void Update ()
    {
	    if ( Input.GetMouseButtonDown(0) )
	    {
	        RaycastHit hit;
            Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
 
            if ( Physics.Raycast(ray, out hit) )
            {
 
                Debug.DrawRay(ray.origin, ray.direction, Color.blue);
                Debug.DrawLine(Camera.main.transform.position, hit.point, Color.red);
                BaseButton button = hit.collider.GetComponent<BaseButton>();

	            if ( button )
	            {
		            button.OnPress();
                    if(GameOptions.SoundOn)
                    {
                        GetComponent<AudioSource>().Play();
                    }
	            }
            }
	    }

		// The release is raycast separately, so OnPressRelease reaches a button only if the camera
		// ray still hits it at release.
		if ( Input.GetMouseButtonUp(0) )
		{
	        RaycastHit hit;
            Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
 
            if ( Physics.Raycast(ray, out hit) )
            {
                BaseButton button = hit.collider.GetComponent<BaseButton>();

	            if ( button )
	            {
		            button.OnPressRelease();
	            }
			}
		}
    }
}
