/*
 * Builds a static hair mesh once at start and then drives its sway each frame through a material
 * matrix. Start sizes the buffers from MaxHair and calls BuildSphereHair, which scatters MaxHair
 * quads over a sphere of radius scale and writes them into the MeshFilter. LateUpdate snaps this
 * object to hairNode. It then moves a lagged pose, lagPos and lagOri, toward hairNode's pose and
 * passes that pose to the shader as "ExtraMat". Start must run before LateUpdate, because hairMat
 * is set there.
 */
using UnityEngine;

public class AltHair : MonoBehaviour {
	
	private int maxVerts;
	private int maxIndex;
	public Transform hairNode;
	public Transform dontDrawNode;
	public Material hairMat;

	/// <summary>
	/// These four fields hold the lagged copy of hairNode's pose. lagPos and lagVel form a damped
	/// spring, and lagOri and lagAngVel form its rotational counterpart.
	/// </summary>
	private Vector3 lagPos = Vector3.zero;
	private Vector3 lagVel = Vector3.zero;
	private Quaternion lagOri = Quaternion.identity;
	private Quaternion lagAngVel = Quaternion.identity;
	
	public float scale = 49.85f;
	public float hairSize = 5;


	public int MaxHair = 4000;
// Use this for initialization
	void Start () {
	
		// Each hair uses five vertices and six indices, so the default 4000 hairs give 20000
		// vertices and 24000 indices.
		maxVerts = MaxHair*5;
		maxIndex = MaxHair*6;
		Application.targetFrameRate = 60;

		BuildSphereHair();
		// This overwrites any inspector value. Because it is the shared material, the matrix set
		// in LateUpdate reaches every renderer that uses it.
		hairMat = GetComponent<MeshRenderer>().sharedMaterial;
		
	}

	
	
	void BuildSphereHair()
		{
		MeshFilter mf = GetComponent (typeof(MeshFilter)) as MeshFilter;

		mf.mesh = new Mesh();
			
		Vector3[] vertices = new Vector3[maxVerts];
		Vector3[] normals = new Vector3[maxVerts];
		int[] indices = new int[maxIndex];
		Color[] colours = new Color[maxVerts];
		Vector2[] uvs = new Vector2[maxVerts];


		float hairLength;
		Vector3 hairRootPosition;
		Vector3 hairTipPosition;
		Vector3 hairDirection;
		Vector3 binormal;



		int count = 0;
		
		// The loop steps five vertices at a time and stops at maxVerts-5, so exactly MaxHair hairs
		// are written.
		for(int i=0; i<maxVerts-4; i+=5)
				{
				// The length is (1 + U*0.5)/2 * hairSize. With hairSize 5 that is 2.5 when U is 0,
				// rising towards 3.75.
				hairLength = (1.0f + Random.value*0.5f );
				hairLength = hairLength/2.0f;
				hairLength *= hairSize;
				
				
				

				hairRootPosition = new Vector3(Random.value - 0.5f,Random.value - 0.5f,Random.value - 0.5f);
				hairRootPosition.Normalize();
				hairRootPosition *= scale;
				
				
				// Roots are redrawn until their world point is at least scale away from
				// dontDrawNode. The check uses hairNode's position at build time, not later
				// positions.
				while ((hairRootPosition + hairNode.position - dontDrawNode.position).magnitude < scale) {
					hairRootPosition = new Vector3(Random.value - 0.5f,Random.value - 0.5f,Random.value - 0.5f);
					hairRootPosition.Normalize();
					hairRootPosition *= scale;
				}


				hairDirection = hairRootPosition.normalized;
				hairDirection = hairDirection * hairLength;

				// A random horizontal vector crossed with the hair direction gives a width axis
				// perpendicular to the hair. It is scaled to half of hairSize on each side.
				binormal = new Vector3(Random.value - 0.5f,0.0f,Random.value - 0.5f);
				binormal.Normalize();
				
				binormal = Vector3.Cross(hairDirection,binormal);
				binormal.Normalize();
				
				binormal = binormal*0.5f*hairSize;



				vertices[i] = hairRootPosition - binormal;
				vertices[i+1] = hairRootPosition + binormal;
				
				vertices[i+2] = hairRootPosition - binormal + hairDirection;
				vertices[i+3] = hairRootPosition + binormal + hairDirection;
				
				// Vertex 4 repeats vertex 2's position. With the index pattern below, the quad
				// becomes triangles (0,1,2) and (1,3,4).
				vertices[i+4] = hairRootPosition - binormal + hairDirection;
				

				

				
				// The UV v coordinate, like the red channel below, is 0 at the root pair and 1 at
				// the tip vertices.
				uvs[i] = new Vector2(0,0);
				uvs[i+1] = new Vector2(1,0);
				
				uvs[i+2] = new Vector2(0,1);
				uvs[i+3] = new Vector2(1,1);
				
				uvs[i+4] = new Vector2(0,1);
				
				
				normals[i] = binormal;
				normals[i+1] = binormal;
				
				normals[i+2] = binormal;
				normals[i+3] = binormal;
				
				normals[i+4] = binormal;
				
				
				colours[i] = new Color(0,1,1,1);
				colours[i+1] = new Color(0,1,1,1);
				
				colours[i+2] = new Color(1,1,1,1);
				colours[i+3] = new Color(1,1,1,1);
				
				colours[i+4] = new Color(1,1,1,1);
				
				
				
				}
		
			count =0;
		
			// Each hair's six indices point at its own five vertices, so count advances by 5 for
			// every 6 indices.
			for(int i=0; i<maxIndex- 5; i+=6)
				{
				
				indices[i] = count;
				indices[i+1] = count+1;
				indices[i+2] = count+2;

				indices[i+3] = count+1;
				indices[i+4] = count+3;

				indices[i+5] = count+4;

				
				count +=5;
				}
		
		
		mf.mesh.vertices = vertices;
		mf.mesh.triangles = indices;
		mf.mesh.uv= uvs;	
		mf.mesh.colors = colours;
		mf.mesh.normals = normals;

		
		}

		
			
	void LateUpdate () {

		transform.position = hairNode.position;
		transform.rotation = hairNode.rotation;
		
		
		
		//ELastic effect
		Vector3 posDelta = hairNode.position - lagPos;
		// The spring pulls lagPos toward hairNode by 0.5% of the gap per frame, and 5% of its
		// velocity is lost each frame.
		Vector3 accel = posDelta* 0.005f;
		lagVel *= 0.95f;
		lagVel += accel;
		lagPos += lagVel;
		
		// posDelta is measured before the spring step. If it exceeds 0.25, lagPos is pinned 0.25
		// behind hairNode along that gap, so fast moves keep the lag at no more than that
		// distance.
		if (posDelta.magnitude > 0.25f)
			{
			posDelta.Normalize();
			lagPos = hairNode.position - posDelta*0.25f;
			}
		
		
		// Each frame, 1% of the remaining rotation toward hairNode is added into lagAngVel. That
		// angular velocity is then damped by slerping 95% of it from identity.
		Quaternion currentRot = Quaternion.Inverse(lagOri)*hairNode.rotation;
		
		currentRot = Quaternion.Slerp(Quaternion.identity,currentRot,0.01f);
		lagAngVel = lagAngVel*currentRot;
		lagAngVel = Quaternion.Slerp(Quaternion.identity,lagAngVel,0.95f);
		
		lagOri = lagOri*lagAngVel;
		Vector4 temp = new Vector4(lagOri.x,lagOri.y,lagOri.z,lagOri.w);
		
		// The repeated quaternion products are renormalised as a four-vector so that lagOri stays
		// unit length.
		temp.Normalize();
		
		lagOri.Set(temp.x,temp.y,temp.z, temp.w);
		
		
		Matrix4x4 shaderMat = Matrix4x4.TRS(lagPos,lagOri,Vector3.one);
		hairMat.SetMatrix("ExtraMat",shaderMat);



}
	
}
