/*
 * Returns a gravity up direction for any position, pointing from the attracting shape toward the
 * position. The mode picks the shape: this object's centre or its reverse, the nearest of several
 * points, a segment, a closed loop of points, or an ellipsoid. Segment and loop modes build their
 * perpendicular by swapping x and y and keeping z, so they assume points share a z plane.
 * OrientToFloor turns an object so its up axis follows the result.
 */
using System;
using UnityEngine;

public class GravityCentre : MonoBehaviour
{
	public Transform[] pointList;
	public enum GravMode
	{
		Point,
		PointRepel,
		MultiPoint, 
		Plane, 
		Magnetic,
		Scaled
	}

	public GravMode mode;

	public Vector3 GetPos ()
	{
		return transform.position;
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	public Vector3 GravDir (Vector3 pos)
	{
	
		// MultiPoint is tested before dir is built. PointRepel's flipped dir only matters in the
		// default return, since the Plane, Magnetic and Scaled branches return their own results.
		if (mode == GravMode.MultiPoint)
			return GravDirMultiPoint (pos);


		Vector3 dir = pos - GetPos ();

		if (mode == GravMode.PointRepel)
			dir = -dir;

		if (mode == GravMode.Plane)
			return GravDirPlanar (pos);

		if (mode == GravMode.Magnetic)
			return GravDirMagnetic (pos);
		if (mode == GravMode.Scaled)
			return GravDirScaled (pos);
		return dir.normalized;
	}

	Vector3 GravDirScaled (Vector3 pos)
	{
		// Dividing each axis by the squared scale gives the surface normal of an ellipsoid whose
		// semi-axes are pointList[0]'s scale. For example, scale (2,1,1) and offset (2,0,0) give
		// (0.5,0,0), which normalises to (1,0,0).
		Vector3 dir = pos - pointList [0].position;
		dir = new Vector3 (dir.x / (pointList [0].localScale.x * pointList [0].localScale.x), 
					dir.y / (pointList [0].localScale.y * pointList [0].localScale.y), 
					dir.z / (pointList [0].localScale.z * pointList [0].localScale.z)
			);
		dir.Normalize ();


		return dir.normalized;
	}

	private Vector3 GravDirPlanar (Vector3 pos)
	{
		Vector3 dir = pointList [0].position - pointList [1].position;
		dir.Normalize ();

		// Projecting onto the segment's axis tells whether pos lies beside the segment or past one
		// of its ends.
		float val = Vector3.Dot (pos, dir);
		float val2 = Vector3.Dot (pointList [0].position, dir);
		float val3 = Vector3.Dot (pointList [1].position, dir);

		float maxbounds = Mathf.Max (val2, val3);
		float minbounds = Mathf.Min (val2, val3);


		if (val > minbounds && val < maxbounds) {
			Vector3 normal = dir;
			normal.x = -dir.y;
			normal.y = dir.x;
			float normval = Vector3.Dot (normal, pos);
			float normval2 = Vector3.Dot (normal, pointList [0].position);


			// The sign chooses the side of the segment pos is on; past either end, the direction
			// comes from the nearer endpoint.
			if (normval > normval2)
				return normal;
			else
				return -normal;
		} else {
			if ((pos - pointList [0].position).sqrMagnitude < (pos - pointList [1].position).sqrMagnitude) {
				Vector3 diff = pos - pointList [0].position;
				diff.Normalize ();
				return diff;
			} else {
				Vector3 diff = pos - pointList [1].position;
				diff.Normalize ();
				return diff;
			}
		}
	}

	Vector3 GravDirMagnetic (Vector3 pos)
	{
		// Treats the points as a closed loop, with the last point joined to the first. The score
		// is the perpendicular distance to an edge when pos is beside it, else the distance to its
		// nearer endpoint. The best-scoring edge is then resolved as in GravDirPlanar. If no score
		// beats 1e7, edge 0 is used.
		float ClosestVal = 10000000.0f;
		int ClosestId = 0;

		for (int i = 0; i < pointList.Length; i++) {
			int i1 = (i + 1) % pointList.Length;

			Vector3 dir = pointList [i].position - pointList [i1].position;
			dir.Normalize ();

			float val = Vector3.Dot (pos, dir);
			float val2 = Vector3.Dot (pointList [i].position, dir);
			float val3 = Vector3.Dot (pointList [i1].position, dir);

			float maxbounds = Mathf.Max (val2, val3);
			float minbounds = Mathf.Min (val2, val3);

			if (val > minbounds && val < maxbounds) {
				Vector3 normal = dir;
				normal.x = -dir.y;
				normal.y = dir.x;
				float closestNum = Mathf.Abs (Vector3.Dot (normal, pointList [i].position) - Vector3.Dot (normal, pos));

				if (closestNum < ClosestVal) {
					ClosestVal = closestNum;
					ClosestId = i;
				}
			} else {

				if ((pos - pointList [i].position).sqrMagnitude < (pos - pointList [i1].position).sqrMagnitude) {
					Vector3 diff = pos - pointList [i].position;
					float mag = diff.magnitude;
					if (mag < ClosestVal) {
						ClosestVal = mag;
						ClosestId = i;
					}
				} else {
					Vector3 diff = pos - pointList [i1].position;
					float mag = diff.magnitude;
					if (mag < ClosestVal) {
						ClosestVal = mag;
						ClosestId = i;
					}
				}
			}

		}

		int index1 = (ClosestId + 1) % pointList.Length;

		Vector3
			finalDir = pointList [ClosestId].position - pointList [index1].position;
		finalDir.Normalize ();

		float val_p = Vector3.Dot (pos, finalDir);
		float val2_p = Vector3.Dot (pointList [ClosestId].position, finalDir);
		float val3_p = Vector3.Dot (pointList [index1].position, finalDir);

		float maxboundss = Mathf.Max (val2_p, val3_p);
		float minboundss = Mathf.Min (val2_p, val3_p);

		if (val_p > minboundss && val_p < maxboundss) {
			Vector3 normal = finalDir;
			normal.x = -finalDir.y;
			normal.y = finalDir.x;
			float normval_p = Vector3.Dot (normal, pos);
			float normval2_p = Vector3.Dot (normal, pointList [ClosestId].position);

			if (normval_p > normval2_p) {
				return normal;
			} else {
				return -normal;
			}
		} else {
			if ((pos - pointList [ClosestId].position).sqrMagnitude < (pos - pointList [index1].position).sqrMagnitude) {
				Vector3 diff = pos - pointList [ClosestId].position;
				diff.Normalize ();
				return diff;
			} else {
				Vector3 diff = pos - pointList [index1].position;
				diff.Normalize ();
				return diff;
			}
		}
	}

	Vector3 GravDirMultiPoint (Vector3 pos)
	{
		// The score is the distance minus the point's localScale.y, so bigger markers count as
		// closer. For example, 10 from a point of scale 4 scores 6 and beats 7 from a point of
		// scale 0.5, which scores 6.5. With an empty pointList, ClosestId stays -1 and the lookup
		// below throws.
		float ClosestVal = 100000.0f;
		int ClosestId = -1;

		for (int i = 0; i < pointList.Length; i++) {
			float height = pointList [i].localScale.y;
			Vector3 diff = pos - pointList [i].position;
			if ((diff.magnitude - height) < (ClosestVal)) {
				ClosestVal = diff.magnitude - height;
				ClosestId = i;
			}
		}

		Vector3 diff2 = pos - pointList [ClosestId].position;

		return diff2.normalized;
	}

	public void OrientToFloor (GameObject GO)
	{
		Quaternion rot;

		Vector3 norm = GravDir (GO.transform.position);

		norm.Normalize ();

		// This yields -Vector3.forward with its part along norm removed. For example, norm (0,1,0)
		// gives (0,0,-1), so LookRotation makes the object face -Z with its up along norm.
		Vector3 right = Vector3.Cross (Vector3.Cross (norm, -Vector3.forward).normalized, norm);


		rot = Quaternion.LookRotation (right, norm);
		GO.transform.rotation = rot;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
