/*
 * Builds one mesh of grass blades into this object's MeshFilter at start. Blades are scattered
 * either over a sphere of radius scale or across a flat area sized by the object's local scale.
 * Each builder fills parallel vertex, uv, normal and colour arrays sized in Start, then assigns
 * them to the mesh. Colours run from cyan at the base to white at the tip. The frame rate is also
 * capped at 60.
 */
using UnityEngine;


public class GrassGenerator : MonoBehaviour
{
	public int MaxGrass = 4000;

	public enum GrassType
	{
		sphere, plane
	}

	public GrassType type;

	public float scale = 49.85f;
	public float grassSize = 5.0f;
	int maxVerts;
	int maxIndex;

	// Use this for initialization
	void Start ()
	{
		// Five vertices per blade on the sphere path, six on the plane path.
		maxVerts = MaxGrass * (type == GrassType.sphere ? 5 : 6);
		// Every blade uses six indices, two triangles, on both paths. With Unity's default 16-bit
		// index format, maxVerts must stay at or below 65535. That means a MaxGrass of at most
		// 13107 on the sphere path and 10922 on the plane path.
		maxIndex = MaxGrass * 6;

		Application.targetFrameRate = 60;
		if (type == GrassType.sphere)
			BuildSphereGrass ();
		else
			BuildPlaneGrass ();
	}

	void BuildSphereGrass ()
	{

		MeshFilter mf = GetComponent<MeshFilter> ();

		mf.mesh = new Mesh ();

		Vector3[] vertices = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] color = new Color[maxVerts];
		Vector2[] uv = new Vector2[maxVerts];

		// The loop steps by 5 and stops when fewer than 5 slots remain; the default 4000 gives
		// 20000 vertices and 4000 blades.
		for (int i = 0; i < maxVerts - 4; i += 5) {
			// The length is 0.5 to 0.75 times grassSize, so the default 5 gives 2.5 to 3.75.
			float bladeLength = (1f + UnityEngine.Random.value * 0.5f) * 0.5f * grassSize;
			Vector3 pos = new Vector3 (UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f);

			// The random point in a cube is pushed onto the unit sphere and then scaled to radius
			// scale.
			pos.Normalize ();

			pos *= scale;

			Vector3 bladeHeight = pos.normalized * bladeLength;
			Vector3 norm = new Vector3 (UnityEngine.Random.value - 0.5f, 0, UnityEngine.Random.value - 0.5f);
			norm.Normalize ();

			// The cross product with the outward direction gives a width direction tangent to the
			// sphere.
			norm = Vector3.Cross (bladeHeight, norm);

			norm.Normalize ();

			// Half-width is 0.5 times grassSize, so each blade is grassSize wide.
			norm *= 0.5f * grassSize;

			vertices [i] = pos - norm;
			vertices [i + 1] = pos + norm;
			vertices [i + 2] = pos - norm + bladeHeight;
			vertices [i + 3] = pos + norm + bladeHeight;
			// The fifth vertex repeats the third vertex's position. The index pattern below draws
			// (0,1,2) and (1,3,4), so the two triangles form one quad.
			vertices [i + 4] = pos - norm + bladeHeight;

			uv [i] = new Vector2 (0, 0);
			uv [i + 1] = new Vector2 (1, 0);
			uv [i + 2] = new Vector2 (0, 1);
			uv [i + 3] = new Vector2 (1, 1);
			uv [i + 4] = new Vector2 (0, 1);


			normals [i] = norm;
			normals [i + 1] = norm;
			normals [i + 2] = norm;
			normals [i + 3] = norm;
			normals [i + 4] = norm;


			color [i] = new Color (0.0f, 1.0f, 1.0f, 1.0f);
			color [i + 1] = new Color (0.0f, 1.0f, 1.0f, 1.0f);
			color [i + 2] = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			color [i + 3] = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			color [i + 4] = new Color (1.0f, 1.0f, 1.0f, 1.0f);


		}


		int ind = 0;

		// Each six-index group points into one five-vertex blade, and ind advances by 5 to stay in
		// step with the vertex loop.
		for (int i = 0; i < maxIndex - 5; i += 6) {
			indices [i] = ind;
			indices [i + 1] = ind + 1;
			indices [i + 2] = ind + 2;
			indices [i + 3] = ind + 1;
			indices [i + 4] = ind + 3;
			indices [i + 5] = ind + 4;
			ind += 5;
		}

		// Vertices are set before triangles so the new indices are checked against the new vertex
		// count.
		mf.mesh.vertices = vertices;
		mf.mesh.triangles = indices;
		mf.mesh.uv = uv;
		mf.mesh.colors = color;
		mf.mesh.normals = normals;
	}

	void BuildPlaneGrass ()
	{
		
		MeshFilter mf = GetComponent<MeshFilter> ();

		mf.mesh = new Mesh ();

		Vector3[] vertices = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] color = new Color[maxVerts];
		Vector2[] uv = new Vector2[maxVerts];

		for (int i = 0; i < maxVerts - 5; i += 6) {
			// This local grassSize hides the field, so the plane path ignores the inspector value.
			float grassSize = 10.0f;
			// For example, localScale.x = 2 spreads x over -10..10. The positions are mesh-local,
			// and the scale is reset to one at the end so the spread is not scaled twice.
			Vector3 pos = new Vector3 ((UnityEngine.Random.value - 0.5f) * transform.localScale.x * grassSize, 
				              0.0f, 
				              (UnityEngine.Random.value - 0.5f) * transform.localScale.z * grassSize);	

			// Blades are 5 units tall and 5 wide, since the width is 2.5 on each side.
			Vector3 height = Vector3.up * 5;

			Vector3 norm = new Vector3 (UnityEngine.Random.value - 0.5f, 0, UnityEngine.Random.value - 0.5f);

			norm.Normalize ();

			norm *= 2.5f;

			vertices [i] = pos - norm;
			vertices [i + 1] = pos + norm;
			vertices [i + 2] = pos - norm + height;
			vertices [i + 3] = pos + norm;
			vertices [i + 4] = pos + norm + height;
			// Six vertices per blade form two separate triangles with no shared vertices, so the
			// indices below are simply 0, 1, 2 and so on.
			vertices [i + 5] = pos - norm + height;

			uv [i] = new Vector2 (0, 0);
			uv [i + 1] = new Vector2 (1, 0);
			uv [i + 2] = new Vector2 (0, 1);
			uv [i + 3] = new Vector2 (1, 0);
			uv [i + 4] = new Vector2 (1, 1);
			uv [i + 5] = new Vector2 (0, 1);			

			normals [i] = norm;
			normals [i + 1] = norm;
			normals [i + 2] = norm;
			normals [i + 3] = norm;
			normals [i + 4] = norm;
			normals [i + 5] = norm;


			color [i] = new Color (0.0f, 1.0f, 1.0f, 1.0f);
			color [i + 1] = new Color (0.0f, 1.0f, 1.0f, 1.0f);
			color [i + 2] = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			color [i + 3] = new Color (0.0f, 1.0f, 1.0f, 1.0f);
			color [i + 4] = new Color (1.0f, 1.0f, 1.0f, 1.0f);
			color [i + 5] = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		}


		// With maxVerts = maxIndex = 6 x MaxGrass, this fills the whole index array.
		for (int i = 0; i < maxVerts; i += 1) {
			indices [i] = i;
		}


		mf.mesh.vertices = vertices;
		mf.mesh.triangles = indices;
		mf.mesh.uv = uv;
		mf.mesh.colors = color;
		mf.mesh.normals = normals;

		// Resetting the scale stops the object's scale from enlarging a mesh whose spread already
		// used it.
		transform.localScale = Vector3.one;
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
