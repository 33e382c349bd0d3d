/*
 * Keeps a Noodle line stretched from this object to the end transform, sagging by its slack, and
 * destroys itself once either end is gone.
 */
using UnityEngine;

public class HangingWire : MonoBehaviour
{
	public Color color;

	public Transform end;

	public float length = 5f;

	public bool floats;

	private Noodle noodle;

	public Vector2 POS
	{
		get
		{
			return base.transform.position;
		}
		set
		{
			base.transform.position = value;
		}
	}

	public Vector2 ENDPOS
	{
		get
		{
			return end.position;
		}
		set
		{
			end.position = value;
		}
	}

	public float ROT
	{
		get
		{
			return base.transform.rotation.eulerAngles.z;
		}
		set
		{
			base.transform.rotation = Quaternion.Euler(0f, 0f, value);
		}
	}

	public Noodle NOODLE
	{
		get
		{
			return this.noodle;
		}
	}

	void Awake ()
	{
		// Fetched in Awake so NOODLE and SetColor work for other objects' Start.
		noodle = GetComponent<Noodle>();
	}

	void Start ()
	{
		noodle.END = end.position;
		noodle.ResetLine();
		noodle.SetColor(color);
	}

	void Update ()
	{
		if (end == null || noodle == null || noodle.END == null)
		{
			Object.Destroy(gameObject);
			return;
		}
		noodle.END = end.position;
		noodle.JustUpdate();
		float span = (noodle.END - noodle.START).magnitude;
		// Slack is spare length clamped to 0..100: length 5 with ends 3 apart gives weight 2, or
		// -2 when floats; ends 6 apart give 0.
		float slack = Mathf.Clamp(length - span, 0f, 100f);
		noodle.weight = (floats ? -1 : 1) * slack;
		if (God.IsNowhere(noodle.END) || God.IsNowhere(noodle.START))
		{
			Object.Destroy(gameObject);
		}
	}
	
	public void SetColor (Color color)
	{
		noodle.SetColor(color);
	}
}
