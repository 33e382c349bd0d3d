/*
 * Sways the boss head with a DoubleSine, rotating it up to 2 degrees each way. LateUpdate copies
 * the Anim's current color onto every listed part renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class TentaBossHead : MonoBehaviour
{
	DoubleSine dsine;
	Vector2 startpos;
	Anim anim;

	public List<SpriteRenderer> parts = new List<SpriteRenderer> ();

	public Vector2 POS
	{
		get => transform.position;
		set => transform.position = value;
	}

	public float ROT
	{
		get => transform.rotation.eulerAngles.z;
		set => transform.rotation = Quaternion.Euler(0, 0, value);
	}
	public Vector2 LOCPOS
	{
		get => transform.localPosition;
		set => transform.localPosition = value;
	}

	public float LOCROT
	{
		get => transform.localRotation.eulerAngles.z;
		set => transform.localRotation = Quaternion.Euler(0, 0, value);
	}

	/// <summary>
	/// Wobble offset that TentacleBoss adds to its rest target; it needs dsine, which only exists
	/// after Start.
	/// </summary>
	public Vector2 OFFSET
	{
		get
		{
			return dsine.Dir() * 1f;
		}
	}

	void Start()
	{
		dsine = new DoubleSine();
		anim = GetComponent<Anim>();
	}

	void Update()
	{
		dsine.Update(Time.deltaTime);	

		ROT = Mathf.Sin(dsine.sine1) * 2f;
	}
	void LateUpdate()
	{		
		// Runs in LateUpdate, after all components' Updates for the frame.
		for (int i = 0; i < parts.Count; i++)
        {
            parts[i].color = anim.CURCOLOR;
        }
	}
}
