/*
 * Ping-pongs the object between fromTrans and toTrans, pausing while the level intro runs and
 * exposing last frame's movement in delta.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour 
{

	public float speed=1;
	
	public Vector3 delta= Vector3.zero;
		
	public Transform fromTrans;
	public Transform toTrans;
	
	private float _t;
	private bool _mode;
	
	private GravityCentre gravCentre;
	
	public float stagger;
	
	LevelLogic _logic;
	
	// Use this for initialization
	void Start () 
	{
	    gravCentre = (GravityCentre)FindObjectOfType(typeof(GravityCentre));
		// stagger is the starting interpolation value, 0 at fromTrans and 1 at toTrans.
		_t = stagger;
		_logic = FindObjectOfType<LevelLogic>();
		
		transform.position = Vector3.Lerp(fromTrans.position,toTrans.position,_t);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(_logic && _logic.IsIntroActive ()) return;
		
		Vector3 oldPos = transform.position;
		
		transform.position = Vector3.Lerp(fromTrans.position,toTrans.position,_t);
		
		if(!_mode)
		{
			_t -= Time.deltaTime*speed;
			// On the frame _t drops below 0, the flip lets the next block add the step straight
			// back.
			if(_t<0)
			{
				_mode = true;
			}
		}
		
		if(_mode)
		{
			_t += Time.deltaTime*speed;
			if(_t>1)
			{
				_mode = false;
			}
		}
		
		delta = transform.position - oldPos;
	}
}
