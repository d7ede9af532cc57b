using UnityEngine;

/// <summary>
/// Holds no behaviour; the component only marks an object.
/// </summary>
public class FlagWind : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
