/*
 * Makes an object drift and tilt around its starting pose. movement scales the offset on each
 * axis, rotation sets the tilt amplitude in degrees, and speed scales how fast time passes for the
 * motion.
 */
using UnityEngine;

public class Lightable : MonoBehaviour 
{
    #region STANDARD

    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }

    #endregion

    DoubleSine dsine;

	Vector2 startPos;
	float startRot;
	public Vector2 movement = new Vector2(0.5f,2);
    public float rotation = 15;
    public float speed = 1;

	void Start () 
	{
		dsine = new DoubleSine();
		startPos = POS;
		startRot = ROT;
	}

	void Update () 
	{
		dsine.Update(Time.deltaTime * speed);

		Vector2 v = dsine.Dir(0);
		// The direction is scaled one component at a time. With the default movement of (0.5, 2),
		// the vertical component is scaled four times as much as the horizontal one.
		Vector2 offset = new Vector2(movement.x * v.x, movement.y * v.y);
		POS = startPos + offset;

		ROT = startRot + Mathf.Sin(dsine.sine1) * rotation;

	}
}
