/*
 * Each frame shows 90 minus GameGlobals.gameTime, floored, in this TextMesh.
 */
using UnityEngine;

public class UpdateGameTime : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {
		GetComponent<TextMesh>().text = "Time:" + Mathf.FloorToInt(90f - GameGlobals.gameTime);
    }
}
