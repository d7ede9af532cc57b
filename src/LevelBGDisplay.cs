using UnityEngine;

public class LevelBGDisplay : MonoBehaviour 
{
	public Texture2D[] LevelTextures;
	
	private LevelSelecter selector;
	private int prevID = -1;
	
	// Use this for initialization
	void Start () 
	{
		selector = FindObjectOfType<LevelSelecter>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The texture is swapped only on frames where the selected level changed; levelID must
		// stay within LevelTextures.
		if(prevID != selector.levelID)
		{
			// sharedMaterial changes the material asset itself, so every renderer sharing it shows
			// the new texture.
			GetComponent<MeshRenderer>().sharedMaterial.mainTexture = LevelTextures[selector.levelID];
		}
		
		prevID = selector.levelID;
	}
}
