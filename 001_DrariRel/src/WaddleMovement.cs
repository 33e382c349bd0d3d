/*
 * Waddles an object around a stored anchor. Update sets the position to startpos plus sine and
 * cosine offsets and, when rIntensity is positive, tilts the object around startrot. POS and
 * TARROT read and write these anchors rather than the transform, so outside code moves or turns
 * the object by shifting the anchor, and LerpRot eases the base angle. Start varies the speeds and
 * intensities by up to plus or minus scramble, so copies fall out of step.
 */
using UnityEngine;

public class WaddleMovement : MonoBehaviour 
{
	DoubleSine dsine;
	
	public float scramble = 0.075f;
	public float xSpeed = 3f, ySpeed = 3f, rSpeed = 3f;
	public float xIntensity = 0.25f, yIntensity = 0.25f, rIntensity = 10f;
	
	private Vector2 startpos;
	private float startrot;

    #region STANDARD

    public Vector2 POS
    {
        get { return startpos; }
        set { startpos = value; }
    }
    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }

    #endregion

    void Start () 
	{
		dsine = new DoubleSine();
		startpos = transform.position;
		
		// With scramble at 0.075, an xSpeed of 3 becomes a value between 2.775 and 3.225. rSpeed
		// and rIntensity are left as set.
		xSpeed *= Random.Range(1-scramble, 1+scramble);
		ySpeed *= Random.Range(1-scramble, 1+scramble);
		xIntensity *= Random.Range(1-scramble, 1+scramble);
		yIntensity *= Random.Range(1-scramble, 1+scramble);

		startrot = ROT;
	}

	void Update () 
	{
		dsine.Update(Time.deltaTime);

		Vector2 offset = new Vector2(
			Mathf.Sin(dsine.sine1 * xSpeed * 0.1f) * xIntensity, 
			Mathf.Cos(dsine.sine2 * ySpeed * 0.1f) * yIntensity
		);

		transform.position = startpos + offset;

		if(rIntensity > 0)
		{
			// The tilt amplitude is xIntensity times rIntensity, so the defaults give 0.25 × 10, a
			// swing of about 2.5 degrees before jitter.
			ROT = startrot + Mathf.Cos(dsine.sine1 * rSpeed * 0.1f) * xIntensity * rIntensity;
		}
	}

	public float TARROT
	{
		get {return startrot;}
		set  {startrot = value;}
	}

	public void LerpRot(float target, float t)
	{
		// LerpAngle takes the short way round, so easing from 350 toward 10 passes through 0
		// rather than 180.
		startrot = Mathf.LerpAngle(startrot, target, t);
	}
}
