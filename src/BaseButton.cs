using UnityEngine;

/// <summary>
/// Base class with empty press hooks for subclasses to override.
/// </summary>
public class BaseButton : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	public virtual void OnPress()
		{
		
		
		}
	
	public virtual void OnPressRelease()
		{
		
		
		}
	
	// Update is called once per frame
	void Update () {
	
	}
}
