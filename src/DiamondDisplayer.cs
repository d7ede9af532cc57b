using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class DiamondDisplayer : MonoBehaviour
{
	private TextMesh mesh;
	// Use this for initialization
	void Start ()
	{
		mesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Rebuilt every frame, so the count follows collections at once.
		mesh.text = LevelUnlockLogic.NumDiamondsSoFar() + " x";
	}
}
