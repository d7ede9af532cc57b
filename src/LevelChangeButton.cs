/*
 * Steps a LevelSelecter forward when type is 0, otherwise back, on press or on a horizontal axis
 * push past 0.5.
 */
using UnityEngine;

public class LevelChangeButton : BaseButton 
{
	public LevelSelecter levelSelect;
	public int type;
	
	/// <summary>
	/// Cleared after each axis press and set only within 0.4 of centre, so each push fires once.
	/// </summary>
	private bool gate;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public override void OnPress ()
	{
		base.OnPress ();
		if(type==0)
		{
			levelSelect.Next();
		}
		else
		{
			levelSelect.Prev();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		if(type==1)
		{
			if(Input.GetAxis("Horizontal")<-0.5f && gate)
			{
				OnPress();
				gate = false;
			}
			
		}
		
		if(type==0)
		{
			if(Input.GetAxis("Horizontal")>0.5f && gate)
			{
				OnPress ();
				gate = false;
			}
			
		}
		
		if(Mathf.Abs(Input.GetAxis("Horizontal"))<0.4f)
		{
			gate = true;
		}
		
	}
	
	
}
