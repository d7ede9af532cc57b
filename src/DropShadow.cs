/*
 * Each LateUpdate, places a shadow under ShadowOwner, turned along the line between its feet, and
 * fades it by distance. The shadow shows only if a ray along the drop direction hits a surface
 * facing back against it, and no collider lies between the owner and the main camera. Otherwise
 * its alpha is zero.
 */
using UnityEngine;

public class DropShadow : MonoBehaviour
{
	public Transform ShadowOwner;
	public Transform ShadowOwnerFootR;
	public Transform ShadowOwnerFootL;
	private GravityCentre GravCentre;
	private Material ShadowMat;
	// Use this for initialization
	void Start ()
	{
		GravCentre = FindObjectOfType<GravityCentre>();
		// sharedMaterial is the asset material, so colour changes reach every renderer that uses
		// it.
		ShadowMat = GetComponent<MeshRenderer>().sharedMaterial;		
	}
	bool CanBeSeenFromCamera( Vector3 fromPos )
	{
		Vector3 rayVector = Camera.main.transform.position - fromPos;
		float dist = rayVector.magnitude;
		rayVector.Normalize();

		// raise the start position to ensure ground plane included in check
		fromPos -= GravCentre.GravDir(fromPos) * 2.25f;
		
		Ray ray = new Ray(fromPos , rayVector);
		RaycastHit hit;
		if(Physics.Raycast (ray ,out hit, dist))
		{
			return false;
		}
		return true;
	}
	void LateUpdate ()
	{		
		Vector3 startPos = ShadowOwner.transform.position;
		Vector3 dropDir = -GravCentre.GravDir(startPos);
		// The ray starts 2.5 units back against the drop direction, so ground level with the owner
		// is still hit.
		startPos -= dropDir * 2.5f;
		Ray ray = new Ray(startPos , dropDir);		
		RaycastHit hit;
		float maxShadowRange = 7.0f;
		// A dot product below -0.7 keeps only normals within about 45 degrees of facing straight
		// back against the drop.
		if(Physics.Raycast (ray ,out hit, maxShadowRange) && Vector3.Dot(hit.normal, dropDir) < -0.7f && CanBeSeenFromCamera(ShadowOwner.transform.position))
		{
			Vector3 forwardDir = ShadowOwnerFootR.position - ShadowOwnerFootL.position;
			// Removes the owner's up component so the line between the feet lies flat for
			// LookRotation.
			forwardDir -= Vector3.Dot(ShadowOwner.transform.up, forwardDir) * ShadowOwner.transform.up;
			forwardDir.Normalize();
			transform.position = startPos;
			transform.position = transform.position + hit.distance * dropDir;
			Quaternion ori = Quaternion.LookRotation(forwardDir, ShadowOwner.transform.up);
			transform.rotation = ori;
			// Alpha falls linearly with ray length; a hit 3.5 units along the 7 unit ray gives
			// 0.5.
			float shadowPercentage = (maxShadowRange - hit.distance)/maxShadowRange;		
			ShadowMat.SetColor("_LightColour0", new Color(0, 0, 0, shadowPercentage));
			return;
		}
		ShadowMat.SetColor("_LightColour0", new Color(0, 0, 0, 0.0f));
	}
}
