using UnityEngine;

public class UpdateResultText : MonoBehaviour
{
	void Start()
	{
		
	}

	void Update()
	{
		if(GameGlobals.subMode == GameGlobals.GameSubMode.Win)
		{
			// Any sub-mode other than Win is shown as a fail.
			GetComponent<TextMesh>().text = "Well Done!\nCompletion Time: " + Mathf.FloorToInt(GameGlobals.gameTime);
		}
		else
		{
			GetComponent<TextMesh>().text = "You failed!";
		}
	}
}
