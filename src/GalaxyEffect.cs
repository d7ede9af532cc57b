/*
 * Spawns numPlanets copies of a mesh at random points in the XY plane and moves them every frame
 * around this object's position. Each copy starts with a small sideways velocity, and Update adds
 * a small pull toward this object before moving it. No Time.deltaTime is used, so the motion is
 * per frame.
 */
using UnityEngine;

public class GalaxyEffect : MonoBehaviour
{
	GameObject[] planets;
	public int numPlanets = 10;
	Vector3[] planetVels;
	public Mesh mesh;
	public Material material;
	void Start ()
	{
		planets = new GameObject[numPlanets];
		planetVels = new Vector3[numPlanets];

		for (int i=0; i<numPlanets; ++i) {
			planets [i] = new GameObject ();
			planets [i].AddComponent<MeshFilter> ();
			planets [i].GetComponent<MeshFilter> ().mesh = mesh;
			planets [i].AddComponent<MeshRenderer> ();
			planets [i].GetComponent<MeshRenderer> ().material = material;
			planets [i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

			// Each axis is in -1..1 and is then doubled, so copies start inside a 4-by-4 square
			// around the world origin with z = 0.
			planets [i].transform.position = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), 0);
			planets [i].transform.position *= 2f;

			// Swapping x and y and negating one turns the offset 90 degrees, so (1,0) gives (0,1);
			// the start velocity is at right angles to the offset from the origin.
			planetVels [i] = new Vector3 (-planets [i].transform.position.y, planets [i].transform.position.x, 0);
			planetVels [i] = planetVels [i].normalized * 0.05f;

		}
	}

	void Update ()
	{
		for (int i = 0; i < numPlanets; ++i) {
			Vector3 dir = transform.position - planets [i].transform.position;
			dir.z = 0;
			// The pull has a fixed size of 0.001 per frame, whatever the distance.
			dir = dir.normalized*0.001f;
			planetVels [i] += dir;
			planets [i].transform.position += planetVels [i];
		}
	}
}
