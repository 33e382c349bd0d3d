/*
 * Moves the object by a constant velocity each physics step and times how long ago Touch was last
 * called.
 */
using UnityEngine;

public class MovingSolid : MonoBehaviour {
	Vector2 startpos;
	public Vector2 vel;
	float timeSinceTouched = 0;
	public Vector2 POS{
		get{ return transform.position; } set{ transform.position = value; }
	}
	public float ROT{
		get{ return transform.rotation.eulerAngles.z; } set{ transform.rotation = Quaternion.Euler(0,0,value); }
	}
	public Vector2 VEL{
		get{ return vel; } set{ vel = value; }
	}
	void Start() {
		startpos = POS;	
	}
	
	// Update is called once per physics frame
	void FixedUpdate() {
		// Time.deltaTime inside FixedUpdate is the fixed step, so the object moves vel units per
		// second.
		POS = POS +  vel * Time.deltaTime;   
		timeSinceTouched += Time.deltaTime; 
	}

	public void Touch(){
		timeSinceTouched = 0;
	}
	public bool RecentlyTouched(){
		// Returns true within 0.25 s of the last Touch.
		return timeSinceTouched < 0.25f;
	}
}
