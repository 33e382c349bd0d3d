/*
 * Drives one falling decorative object. Start registers a single-frame animation per sprite and
 * randomizes the object through Reset. Update retires it once it has landed offscreen, and
 * ThingRainer calls Reset to reuse it at a new position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RainThing : MonoBehaviour
{
    public Agent agent;
    public List<Sprite> sprites = new List<Sprite>();
    public List<Color> colors = new List<Color>();
    private Int32 anims;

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
        agent = GetComponent<Agent>();
        agent.SetImmortal(true);
        for (int i = 0; i < sprites.Count; i++) {
            agent.ANIM.sprites.Add(sprites[i]);
            agent.ANIM.AddAnim(i, 1, "yep" + i);
        }
        Reset(POS);
	}
	
	// Update is called once per frame
	void Update () {
	    // Only marking DEAD, not destroying, lets ThingRainer find and recycle this object.
	    if (agent.RESOLVER.GROUNDED && Uhh.Offscreen(POS, 5f))
        {
            agent.RESOLVER.VEL = Vector2.zero;
            agent.DEAD = true;
        }
        // Spin rate grows with speed, and lookdir picks the spin direction.
        agent.Spin(agent.RESOLVER.VEL.magnitude * agent.ANIM.lookdir);
    }

    public void Reset(Vector2 pos) {
        agent.DEAD = false;
        agent.RESOLVER.Jump(0f);
        POS = pos;
        // The integer overload of Random.Range gives a whole-number fall speed from 5 to 14.
        agent.RESOLVER.VEL = Vector2.down * UnityEngine.Random.Range(5, 15);
        agent.ANIM.Load("yep" + UnityEngine.Random.Range(0, sprites.Count), true, true);
        agent.RESOLVER.weight = 0f;
        // colors needs at least one entry or this index fails.
        agent.ANIM.COLOR = colors[UnityEngine.Random.Range(0, colors.Count)];
        agent.ANIM.lookdir = Uhh.Chance(50f) ? 1 : -1;
        agent.ANIM.SORTINGORDER = UnityEngine.Random.Range(0, 1000);
    }
}
