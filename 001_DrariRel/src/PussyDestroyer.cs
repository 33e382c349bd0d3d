/*
 * On start, keeps one agent from the cats list, picked at random (the int Random.Range excludes
 * its upper bound), and destroys the game objects of every other entry; Update does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PussyDestroyer : MonoBehaviour
{
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    public List<Agent> cats = new List<Agent>();
    void Start()
    {
        int chosen = Random.Range(0,cats.Count);
        for (int i = 0; i < cats.Count; i++) {
            if (chosen != i) {
                Destroy(cats[i].gameObject);
            }
        }
    }


    void Update()
    {
        
    }
}
