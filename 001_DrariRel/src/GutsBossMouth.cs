/*
 * Mouth part of the boss face; at Start it caches the scene's GutsFace, its own GutsFacePart and
 * Agent, and its Update does nothing.
 */
using UnityEngine;
using Rewired;
using TMPro;

public class GutsBossMouth : MonoBehaviour
{
	private GutsFace face;

	private GutsFacePart part;

	private Agent agent;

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

	// Use this for initialization
	void Start ()
	{
		// Returns the first active GutsFace found, or null.
		face = FindObjectOfType<GutsFace>();
		part = GetComponent<GutsFacePart>();
		agent = GetComponent<Agent>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
