/*
 * Builds a strip mesh of 40 one-unit-tall sections over a row of 41 points and deforms it each
 * frame from touch input. Start allocates the mesh buffers and fixed triangles once, and
 * UpdateVerts later rewrites only vertex positions from terrainPoints. Each frame
 * UpdateTerrainSprings pushes points away from nearby touches and pulls them back toward their
 * neighbours, then Update rebuilds the mesh from the moved points.
 */
using UnityEngine;


public class Terrain2D : MonoBehaviour
{
	const int maxSections = 40;
	/// <summary>
	/// Six vertices per section (two unshared triangles).
	/// </summary>
	const int maxVerts = 6 * maxSections;
	struct TouchLike
	{
		public Vector2 position;
	}
	/// <summary>
	/// One more point than sections, because section s spans point s to point s+1.
	/// </summary>
	Vector3[] terrainPoints = new Vector3[maxSections + 1];

	void Start()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();

		meshFilter.mesh = new Mesh();
		
		Vector3[] verts = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] tris = new int[maxVerts];		
		Color[] colours = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];

		for(int i=0; i <= maxSections; ++i)
		{
			// Points start 0.1 apart along x, from -2 at index 0 to 2 at index 40, matching the
			// spring rest spacing used below.
			terrainPoints[i] = new Vector3(0.1f * (i - 20), 0, 0);
		}

		for(int i=0; i < maxVerts; i += 6)
		{
			// These placeholder positions are overwritten by UpdateVerts at the end of Start.
			verts[i] = new Vector3( i/ 6 - (120f/6), 0 , 0 );
			verts[i + 1] = new Vector3( i/ 6 - (120f/6) , 1 , 0 );
			verts[i + 2] = new Vector3( i/6 - (120f/6) + 1 , 1, 0 );
			verts[i + 3] = new Vector3( i/6 - (120f/6) + 1 , 1 , 0 );
			verts[i + 4] = new Vector3( i/6 - (120f/6) + 1 , 0 , 0 );
			verts[i + 5] = new Vector3( i/6 - (120f/6) , 0 , 0 );

		}
		
		for(int i=0; i < maxVerts; ++i)
		{
			// Triangle indices map one-to-one onto vertices, so every six vertices form two
			// triangles with no shared corners.
			tris[i] = i;
			colours[i] = new Color(1, 1, 1, 1);
			uvs[i] = new Vector2(0, 0);
			normals[i] = new Vector3(0, 0, -1);
		}

		meshFilter.mesh.vertices = verts;
		meshFilter.mesh.triangles = tris;
		meshFilter.mesh.uv = uvs;
		meshFilter.mesh.colors = colours;
		meshFilter.mesh.normals = normals;

		UpdateVerts();
	}



	void UpdateVerts()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		Vector3[] verts = new Vector3[maxVerts];

		for(int i=0; i < maxVerts; i += 6)
		{
			// Section i/6 is a quad rising one unit above points i/6 and i/6+1; the last section
			// reads index 40, the final point.
			verts[i] = terrainPoints[i/6] ;
			verts[i + 1] = terrainPoints[i/6] + new Vector3(0, 1, 0) ;
			verts[i + 2] = terrainPoints[i/6 + 1] + new Vector3(0, 1, 0);
			verts[i + 3] = terrainPoints[i/6 + 1] + new Vector3(0, 1, 0);
			verts[i + 4] = terrainPoints[i/6 + 1] + new Vector3(0, 0, 0);
			verts[i + 5] = terrainPoints[i/6] + new Vector3(0, 0, 0);
		}
		
		meshFilter.mesh.vertices = verts;
	}

	void UpdateTerrainSprings()
	{
		TouchLike []touches = new TouchLike[Input.touchCount];

		for(int i = 0 ; i < Input.touchCount ; ++i )
		{
			touches[i] = new TouchLike();
			touches[i].position = Input.touches[i].position;
		}


		// The end points 0 and 40 are never moved, which anchors the strip.
		for(int i=1; i < maxSections; ++i)
		{
			foreach( var touch in touches )
			{
				Vector2 p = Camera.main.WorldToScreenPoint(terrainPoints[i]);
				Vector3 dir = p - touch.position;

				// A point within 50 screen pixels of a touch is pushed away by (50 - distance) ×
				// 0.001 world units; at 30 pixels away that is 0.02.
				if(dir.magnitude < 50)
				{
					float mag = (50 - dir.magnitude);


					mag *= 0.001f;
					dir.Normalize();
					dir *= mag;
					terrainPoints[i] += dir;
				}
			}
		}


		// Each interior point moves 10% of the gap toward each neighbour farther than 0.1 away; a
		// gap of 0.3 moves it 0.03. Points update in place, so later points see earlier moves.
		for(int i=1; i < maxSections; ++i)
		{
			Vector3 direction = terrainPoints[i-1] - terrainPoints[i];


			if( direction.magnitude > 0.1f)
			{
				float mag = direction.magnitude * 0.1f;
				direction.Normalize();
				direction *= mag;
				terrainPoints[i] += direction;
			}

			direction = terrainPoints[i+1] - terrainPoints[i];


			if( direction.magnitude > 0.1f)
			{
				float mag = direction.magnitude * 0.1f;
				direction.Normalize();
				direction *= mag;
				terrainPoints[i] += direction;
			}

		}

	}
	void Update()
	{
		UpdateTerrainSprings();
		UpdateVerts();
	}

}
