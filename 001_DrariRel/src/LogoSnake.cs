/*
 * Wiggles a part of the logo by setting its local z-rotation from a sine. sineForce is the
 * amplitude in degrees and sineSpeed is the rate.
 */
using UnityEngine;

public class LogoSnake : MonoBehaviour 
{
	public float sineSpeed = 1f, sineForce = 1f;
	private float sine, sine2;

    #region STANDARD

    public Vector2 POS 
	{
		get {return transform.localPosition;}
		set {transform.localPosition = value;}
	}
	public float ROT
	{
		get {return transform.localRotation.eulerAngles.z;}
		set {transform.localRotation = Quaternion.Euler(0,0,value);}
	}

    #endregion

    void Start () 
	{
		sine = Uhh.RandomSine();
		sine2 = Uhh.RandomSine();
	}

	void Update () 
	{
		// Each phase changes the other's rate by up to 30% either way, so the wiggle never settles
		// into a fixed period.
		sine += Time.deltaTime * sineSpeed * (1 + Mathf.Cos(sine2) * 0.3f);
		sine2 += Time.deltaTime * (1 + Mathf.Sin(sine) * 0.3f);
		ROT = Mathf.Sin(sine) * sineForce;
	}
}
