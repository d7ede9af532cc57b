/*
 * Swaps this object's shared material between two inspector-set materials to show whether a token
 * is collected, starting uncollected. Using sharedMaterial avoids creating a material instance per
 * object.
 */
using UnityEngine;


public class HUDToken : MonoBehaviour
{
	public Material unCollectMat;
	public Material collectMat;
	// Use this for initialization
	void Start ()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer> ();
		meshRenderer.sharedMaterial = unCollectMat;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetCollected (bool collected)
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer> ();
		if (collected == true)
			meshRenderer.sharedMaterial = collectMat;
		else
			meshRenderer.sharedMaterial = unCollectMat;
	}

}
