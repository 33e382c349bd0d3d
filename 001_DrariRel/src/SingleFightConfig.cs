/*
 * Holds one list of enemy prefabs. SingleFightLevel picks one of the configs on its object at
 * random and spawns its enemies from that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleFightConfig : MonoBehaviour
{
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

	public List<GameObject> enemies = new List<GameObject>();
}
