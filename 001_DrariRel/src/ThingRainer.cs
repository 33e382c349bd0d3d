/*
 * Spawns falling RainThing objects at random points between this object and endpoint, one every
 * delay seconds. Dead objects are recycled before new prefabs are instantiated.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThingRainer : MonoBehaviour {
    public Transform endpoint;
    public float delay = 0.1f;
    public List<GameObject> rainingPrefabs = new List<GameObject>();
    private float timer;
    private List<RainThing> things = new List < RainThing >();

    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        timer -= Time.deltaTime;
        if (timer < 0f && endpoint != null && rainingPrefabs.Count > 0) {
            Vector2 a = transform.position;
            Vector2 b = endpoint.position;
            // t from 0 to 1 picks the spawn point; for example, t = 0.5 spawns at the midpoint of
            // the segment.
            float t = Random.Range(0f, 1f);
            Vector2 spawnPos = Vector2.Lerp(a, b, t);
            timer = delay;
            // Reuses the first dead object found and returns, so each tick yields at most one
            // object and the pool only grows when none is free.
            for (int i = 0; i < things.Count; i++) {
                if (things[i].agent.DEAD) {
                    things[i].Reset(spawnPos);
                    return;
                }
            }
            int randInd = Random.Range(0, rainingPrefabs.Count);
            RainThing newThing = Instantiate(rainingPrefabs[randInd], spawnPos, Quaternion.identity).GetComponent<RainThing>();
            things.Add(newThing);
        }
	}
}
