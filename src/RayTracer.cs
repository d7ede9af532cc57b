using UnityEngine;

public class RayTracer : MonoBehaviour {
		
	public Texture2D	backBuffer;
	public Texture2D	SourceTexture;
	public Material		sourceMat;
	
	// Use this for initialization
	void Start () {
		
		//Max 60fps
		Application.targetFrameRate = 60;
		
		//Create 32x32 texture to render into
		backBuffer = new Texture2D(32, 32, TextureFormat.ARGB32, false, false);
		
		//Fill it with something
		for (int x = 0; x < backBuffer.width; x++)
		{
			for (int y = 0; y < backBuffer.height; y++)
			{
				backBuffer.SetPixel(x,y,Color.black);
			}
		}
		backBuffer.Apply();
		
		//Set the cubes texture to attach our render to
		GetComponent<MeshRenderer>().sharedMaterial.mainTexture = backBuffer;		
	}
	
	
	// Update is called once per frame
	void Update () {

		//For all of our pixels
		Vector3 origin = Camera.main.transform.position;
		Vector3 dir = -Camera.main.transform.up;
		Vector3 dirRight = -Camera.main.transform.right;
		Vector3 dirForward = 0.5f*Camera.main.transform.forward;

		for (int y = 0; y < backBuffer.height; y++)
		{
			for (int x = 0; x < backBuffer.width; x++)
			{
				//Get -0.5 to 0.5 up/down and left/right, -0.5 in the forward direction
				//to make sure we can debug without perspective distortion
				float xD = (float)x / backBuffer.width  - 0.5f;
				float yD = (float)y / backBuffer.height - 0.5f;

				//Set up our ray		
				Vector3 testDir = (dirForward + dirRight*xD + dir*yD);
			
				//Get the output of the shader
				Vector4 res = RayMarchAlt(origin+testDir*5.0f,testDir);
				//Set the pixel
				Color colOut = new Color(res.x,res.x,res.x);
				backBuffer.SetPixel(x,y,colOut);
			}
		}
		//Tell unity that we have a new image
		backBuffer.Apply();
	}
	
	//Sample our 3d texture's noise function
	Vector4 noise3DAlt(Vector3 pos,Vector3 BGColour)
	{
		//Scale from world to texture coordinates
		float uvScale = 0.51f * 0.1f;
		
		
		// World XZ is scaled by 0.051 into texture UV, so one texture repeat covers about 19.6
		// world units.
		Color col = SourceTexture.GetPixelBilinear(pos.x * uvScale,pos.z * uvScale);
		Vector4 res = new Vector4(col.r,col.g,col.b,col.a);
		// The red channel times 10 is treated as a height field; samples above that height count
		// as empty.
		if (pos.y > (col.r * 10.0f))
			res = Vector4.zero;
		
		return res;
	}
	
	//Send the raymarch out
	Vector4 RayMarchAlt(Vector3 origin, Vector3 dir)
	{
		Vector4 col = Vector4.zero;
		Vector3 currentPoint = Vector3.zero;
		
		//Reproject a bunch of times
		Vector4 BGColour = Vector4.one*0.5f;
		
		// 40 samples with steps that lengthen by 5% each time, covering more distance the further
		// the ray goes; the result is the average density.
		for (int i = 0; i < 40; i++) {
			col += noise3DAlt(origin + currentPoint,BGColour);
			currentPoint += dir*0.25f;
			dir*= 1.05f;
		}
		
		//Average over the number of samples
		Vector4 res = col / 40.0f;
		
		return res;
	}
	
	//Raycast against a XZ plane and return the result
	Vector4 RayCast(Vector3 origin, Vector3 dir)
	{
	
		float uvScale = 0.51f * 0.1f;
		dir.Normalize();
	
		//As we want to always render, extend the ray to y=0;
		//origin.y + dir.y*t = 0
		
		float t = -origin.y / dir.y ;
		
		Vector3 pointOfIntersection = origin + dir*t;
		
		 //Sample the texture at this position
		Color col = SourceTexture.GetPixelBilinear((pointOfIntersection.x) * uvScale,(pointOfIntersection.z) * uvScale);
		
		//if our ray is shooting upwards, kill it
		if (t < 0) 
			col = Color.black;
		
		return new Vector4(col.r,col.r,col.r,col.r);
	}
}
