/*
 * One piece of a splash screen. It starts at zero scale, moved 50 units in a random direction,
 * then eases back to its rest spot while bobbing and tilting on a DoubleSine. After KillOff it
 * flies off along that same random direction, shrinks, and is made fully transparent once
 * Uhh.Offscreen reports it with a margin of 20. The wobble runs on unscaled time, while the exit
 * flight uses scaled time.
 */
using UnityEngine;

public class SplashScreenPart : MonoBehaviour
{
	public float speed = 0.25f;
	public Vector2 movement = Vector2.one;
	public float moveAmount = 0.1f;
	public float rotationAmount = 2f;
	public bool increaseLayer = true;

	SplashScreenBrain brain;
	DoubleSine dsine;
	SpriteRenderer ren;

	Vector2 startPos, startLocPos, startScale, fleeDir;
	bool killed;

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
    public Vector2 LOCPOS
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
    public float LOCROT
    {
        get { return transform.localRotation.eulerAngles.z; }
        set { transform.localRotation = Quaternion.Euler(0, 0, value); }
    }

    #endregion

    void Awake()
	{
		brain = GetComponentInParent<SplashScreenBrain>();
		ren = GetComponent<SpriteRenderer>();
		// The sorting order is raised by 9000 once, in Awake, so it is not added again.
		if(increaseLayer) {ren.sortingOrder += 9000;}
		dsine = new DoubleSine();
		startPos = POS;
        // The rest target is the local position recorded before the 50-unit displacement below, so
        // the part flies in from the displaced spot.
        startLocPos = transform.localPosition;
        fleeDir = Uhh.RandomVector(1f);

        startScale = transform.localScale;
		// Zero scale here, grown back in Update, makes each part appear to pop in.
		transform.localScale = Vector2.zero;


		POS += fleeDir * 50;
	}
	
	void Update()
	{
		dsine.Update(Time.unscaledDeltaTime * speed);

		Vector2 v = dsine.Dir(0);
			
		if(killed)
		{
			// With disappearSpeed at 1, the part moves 150 units per second and its scale closes
			// 20% of the gap to zero each frame.
			POS += fleeDir * (brain.disappearSpeed * 150 * Time.deltaTime);
			transform.localScale = Vector2.Lerp(transform.localScale, Vector2.zero, 0.2f * brain.disappearSpeed);
			
			if(Uhh.Offscreen(POS,20))
			{
				ren.color = Color.clear;
			}
		}
		else
		{
			// Each frame the part moves 20% of the way toward its rest spot plus the wobble.
			// moveAmount scales the wobble on both axes, and movement scales it on each axis.
			transform.localPosition = Vector2.Lerp(transform.localPosition, startLocPos + new Vector2(v.x * movement.x, v.y * movement.y) * moveAmount, 0.2f);
			transform.localRotation = Uhh.Rotation(Mathf.Sin(dsine.sine1) * rotationAmount);

			transform.localScale = Vector2.Lerp(transform.localScale, startScale, 0.2f);
		}
	}

	public void KillOff()
	{
		killed = true;
	}
}
