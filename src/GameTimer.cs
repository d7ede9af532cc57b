/*
 * Shows a running time on this object's TextMesh. The time advances only while the scene's
 * LevelLogic reports input unlocked and is rounded to whole seconds for display.
 */
using UnityEngine;


public class GameTimer : MonoBehaviour
{
	public float timer;

	void Start ()
	{
		timer = 0;
	}

	void Update ()
	{
		LevelLogic levelLogic = (LevelLogic)FindObjectOfType (typeof(LevelLogic));
		if (!levelLogic.IsInputLocked ()) {
			timer += Time.deltaTime;
		}
		int roundedTime = Mathf.RoundToInt (timer);
		this.GetComponent<TextMesh> ().text = "Time: " + roundedTime;
	}
}
