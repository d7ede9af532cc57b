/*
 * Watches horizontal input for a fixed sequence of left and right taps (L R L L R R L L L R R) and
 * then runs a hidden action. In states 1 to 10 a tap in the wrong direction sends the sequence
 * back to state 0.
 */
using UnityEngine;

public class DebugOptions : MonoBehaviour {

	controls _Controls;
	int _State;

	float prevX;

	// Use this for initialization
	void Start () 
	{
		_Controls = new controls();
	}
	
	// Update is called once per frame
	void Update ()
	{
		_Controls.Update();
		// A tap only counts when the previous frame's X was exactly zero, so holding the stick
		// gives one tap.
		bool left = _Controls.X < -0.1f && prevX == 0.0f;
		bool right = _Controls.X > 0.1f && prevX == 0.0f;
		
		switch(_State)
		{
		case 0:
			if (left)
				_State = 1;
			break;
		case 1:
			if (right)
				_State = 2;
			if (left)
				_State = 0;
			break;
		case 2:
			if (left)
				_State = 3;
			if (right)
				_State = 0;
			break;
		case 3:
			if (left)
				_State = 4;
			if (right)
				_State = 0;
			break;
		case 4:
			if (right)
				_State = 5;		
			if (left)
				_State = 0;				
			break;
		case 5:
			if (right)
				_State = 6;		
			if (left)
				_State = 0;				
			break;
		case 6:
			if (left)
				_State = 7;		
			if (right)
				_State = 0;				
			break;
		case 7:
			if (left)
				_State = 8;		
			if (right)
				_State = 0;				
			break;
		case 8:
			if (left)
				_State = 9;		
			if (right)
				_State = 0;				
			break;
		case 9:
			if (right)
				_State = 10;		
			if (left)
				_State = 0;				
			break;
		case 10:
			if (right)
				_State = 11;
			if (left)
				_State = 0;				
			break;
		// After eleven taps, a right tap leads to state 12, which resets the game and quits once X
		// returns to zero. A left tap unlocks all levels on the next frame.
		case 11:
			if (right)
				_State = 12;		
			if (left)
				_State = 13;				
			break;
		case 12:
			if (_Controls.X == 0.0f)
			{
				LevelUnlockLogic.NewGame();
				Application.Quit();
				_State = 0;
			}
			break;
		case 13:
			LevelUnlockLogic.UnlockAllLevels();
			_State = 0;
			break;
		}

		prevX = _Controls.X;
	}
}
