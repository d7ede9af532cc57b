/*
 * Ping-pongs the object between the fixed points from and to, stores last frame's movement in
 * delta, and reorients it with GravityCentre each frame.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour 
{
	public Vector3 from;
	public Vector3 to;
	
	public float speed=1;
	
	public Vector3 delta= Vector3.zero;
	
	private float _t;
	private bool _mode;
	
	private GravityCentre gravCentre;
	
	// Use this for initialization
	void Start () 
	{
		gravCentre = (GravityCentre)FindObjectOfType(typeof(GravityCentre));
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		Vector3 oldPos = transform.position;
		
		transform.position = Vector3.Lerp(from,to,_t);
		
		// Since _t starts at 0, the first frame flips _mode straight away and the platform then
		// heads toward to.
		if(!_mode)
		{
			_t -= Time.deltaTime*speed;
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
		
		gravCentre.OrientToFloor(gameObject);
	}
}
