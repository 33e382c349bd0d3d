/*
 * A falling-leaf style particle for the logo screen. It drifts along a random direction close to
 * straight up, with a sideways swirl, and uses unscaled time so Time.timeScale does not affect it.
 * In Start each particle picks a sprite by its sibling index and randomises its start offset,
 * weight, swirl and spin. Once it has travelled 40 units along its fall direction, it recycles
 * itself back behind its start point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class LogoParticle : MonoBehaviour 
{
	private SpriteRenderer ren;
    private float timer, timer2;
    private Vector2 vel;
    private Vector2 startpos;

	public List<Sprite> sprites = new List<Sprite>();

    private float weight = 10f;
    private float swirling = 3f;
    private Vector2 falldir = Vector2.down;
    private bool spinning = false;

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

    void Start ()
    {
        startpos = POS;

    	ren = GetComponent<SpriteRenderer>();
    	// The sibling index modulo the sprite count cycles sprites across the children. With 3
    	// sprites, the child at index 4 gets sprite 1. The sprites list must be non-empty for the
    	// modulo.
    	int spriteIndex = transform.GetSiblingIndex() % sprites.Count;
        ren.sprite = sprites[spriteIndex];
        timer = Uhh.RandomSine();
        timer2 = Uhh.RandomSine();
        falldir = Vector2.up + Uhh.RandomVector(0.2f);

        transform.GetSiblingIndex();
        // Shifting by up to 40 units either way along the fall direction spreads the particles
        // over the whole loop, so they don't all start at one height.
        POS -= falldir * UnityEngine.Random.Range(-1f,1f) * 40f;
        POS += Uhh.RandomVector(10f);

        weight = UnityEngine.Random.Range(5f,12f);
        swirling = UnityEngine.Random.Range(1f,4f);

        vel = Uhh.RandomVector(0f, 30f);
        spinning = Uhh.Chance(50);
	}

	void Update () 
	{
        float dt = Time.unscaledDeltaTime;
     
        // Each timer speeds up and slows down the other, so the swirl never repeats at a fixed
        // period.
        timer += dt * (1+Mathf.Sin(timer2)*0.3f);
        timer2 += dt * (1+Mathf.Sin(timer)*0.6f);
        
        Vector2 swirl = swirling * Uhh.Perp(falldir) * Mathf.Sin(timer2);
        // Moving 10% of the way toward the target velocity each frame eases the random starting
        // velocity into the fall. The rate therefore depends on frame rate.
        vel = Vector2.Lerp(vel, falldir * weight + swirl, 0.1f);
        
        POS += vel * dt;
        
        if (spinning)
        {
            ROT += vel.x * dt * 50;
        }
        else
        {
            
            // Particles that don't spin face their direction of travel.
            ROT = Uhh.AngleFromVector(vel);
        }

        // Distance is measured only along falldir, so sideways drift never triggers a reset.
        if (Vector2.Dot(POS - startpos, falldir) > 40)
        {
            // Respawns 40 to 50 units behind the start point, against the fall direction, and up
            // to 10 units to either side. It also draws a fresh sort order, weight, direction and
            // spin choice.
            POS = startpos - falldir * (40 + UnityEngine.Random.Range(0f,10f)) + Uhh.Perp(falldir) * UnityEngine.Random.Range(-1f,1f) * 10;
            ren.sortingOrder = UnityEngine.Random.Range(0,500);
            weight = UnityEngine.Random.Range(5f,12f);
            falldir = Vector2.up + Uhh.RandomVector(0.2f);
            spinning = Uhh.Chance(50);
        }
	}
}
