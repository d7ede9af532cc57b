using UnityEngine;

public class ParticleEffect : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Emits a burst of 40 white particles at pos, each with a random velocity inside a cube of
	/// half-width 50, size 0.2, lifetime 3.
	/// </summary>
	public void Trigger(Vector3 pos)
	{
		ParticleSystem partSys = GetComponent<ParticleSystem>();
		Color32 col = new Color32(255,255,255,255);
		
		for (int i = 0; i < 40; i++) {
			//create a random direction vector
			Vector3 speed = new Vector3(Random.Range(-50.0f,50.0f),Random.Range(-50.0f,50.0f),Random.Range(-50.0f,50.0f));
			partSys.Emit(pos, speed,0.2f,3f,col);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
