using System;
using UnityEngine;

/// <summary>
/// Terrain block on the solid or platform layer. A breakable block gives way to the first hit from
/// a bullet, a blast or an agent's dash; any other block only stops what hits it.
/// </summary>
public class Solid : MonoBehaviour
{
    public bool breakable;

    /// <summary>
    /// Invoked by a Resolver each time its body touches this block.
    /// </summary>
    public Action<Resolver> onTouched;

    private bool dead;
    public bool DEAD { get { return dead; } }

    private MovingSolid moving;
    /// <summary>
    /// The MovingSolid on this object, or null when the block stands still.
    /// </summary>
    public MovingSolid MOVING { get { return moving; } }

    private Collider2D col;

    void Awake()
    {
        moving = GetComponent<MovingSolid>();
        col = GetComponent<Collider2D>();
    }

    public void AgentAttack(Agent caller)
    {
        if (breakable) Break();
    }

    // Explosion, Fire, Laser and BaseballBullet are all Bullets, so this one overload takes every hit.
    public void BulletHit(Bullet bullet)
    {
        if (breakable) Break();
    }

    void Break()
    {
        if (dead) return;
        dead = true;
        // Off at once, so a laser recomputing its end this frame and bodies resting on top pass through.
        col.enabled = false;

        Vector2 pos = transform.position;
        float angle = UnityEngine.Random.Range(0f, 360f);
        for (int i = 0; i < 3; i++)
        {
            Vector2 dir = Uhh.VectorFromAngle(angle);
            ParticleBrain.Dust(pos + dir * 0.5f, dir * UnityEngine.Random.Range(3f, 8f), ColorScheme.SMOKE);
            angle += 120;
        }

        Destroy(gameObject);
    }
}
