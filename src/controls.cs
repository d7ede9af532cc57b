/*
 * Polls input once per Update call into public fields for movement (X, Y), jump, fly and a
 * one-frame GatedJump. When _locked is set, the input is left unread.
 */
using UnityEngine;

public class controls  {
	public float X = 0;
	public float Y = 0;
	
	public bool Jump = false;
	public bool _locked = false;
	
	public bool GatedJump;
	private bool prevJump;
	
	public bool fly = false;
	
	public void Update() 
		{
		
		// Locking clears X, Jump and GatedJump but leaves Y, fly and prevJump as they were.
		if (_locked == true) {
			X = 0;
			Jump = false;
			GatedJump = false;
			return;
			}
		
		bool left_ = false;
		bool right_ = false;
		
		
		left_ = Input.GetAxis("Horizontal") < -0.5f; right_ = Input.GetAxis("Horizontal") > 0.5f;
		

		if (left_ == true && right_ == false)
			X = -1;
		
		if (right_ == true && left_ == false)
			X = 1;
		
		
		if (left_ == false && right_== false)
			X = 0;
		

		// Doubling before clamping makes half an axis deflection already full. An axis of 0.3
		// gives 0.6, and 0.7 gives 1.
		X = 2.0f*Input.GetAxis("Horizontal");
		X = Mathf.Clamp(X,-1,1);
		
		Y = 2.0f*Input.GetAxis("Vertical");
		Y = Mathf.Clamp(Y,-1,1);
		
		
		Jump = Input.GetButton("Fire1");
		fly = Input.GetButton("Fire2");
		

		GatedJump = false;
		
		// GatedJump is true only on the call where Fire1 changes from released to held.
		if (Jump == true && prevJump == false)
			GatedJump = true;
		
		prevJump = Jump;

}



}
