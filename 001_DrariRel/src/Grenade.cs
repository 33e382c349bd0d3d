/*
 * A thrown grenade that spins with its horizontal speed and floats upward in water by flipping its
 * weight to minus half. It explodes through Spawner.Explode after 2.25 seconds, or whenever Die is
 * called.
 */
using UnityEngine;

public class Grenade : Bullet
{
    private float timer;
    private float baseweight;

    public override void Init()
    {
        baseweight = weight;
        timer = 2.25f;
        base.Init();
    }
    public override void Draw()
    {
        base.Draw();

        ROT += Time.deltaTime * vel.magnitude * -vel.x;

        timer -= Time.deltaTime;
        if (timer < 0)
        {
            Die();
            // Resetting the timer keeps Die from firing again while the object waits for
            // destruction.
            timer = 10;
        }

        if (INWATER)
        {
            weight = baseweight * -0.5f;
        }
        else
        {
            weight = baseweight;
        }
    }

    public override void Die()
    {
        Spawner.Explode(owner, POS);

        base.Die();
    }
}
