using UnityEngine;

/// <summary>
/// The death-world boss; its knives orbit and aim at its position.
/// </summary>
public class DeathBoss : MonoBehaviour
{
    private DeathKnife[] knives;
    private float shootTimer = 2f;
    private float shootDelay = 1.5f;

    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }

    private void Start()
    {
        knives = FindObjectsOfType<DeathKnife>();
        // A fan below the boss: each knife points away from it, so a fired knife heads down
        // toward the players.
        for (int i = 0; i < knives.Length; i++)
        {
            knives[i].SetupOffset(Uhh.VectorFromAngle(90 + (i + 1) * 180f / (knives.Length + 1)) * 6);
        }
    }

    private void Update()
    {
        // Keeps its height and follows the closest player along the corridor.
        Agent ikk = God.ClosestIkk(POS, 999);
        if (ikk == null)
        {
            return;
        }
        POS = Vector2.Lerp(POS, new Vector2(ikk.POS.x, POS.y), 0.02f);

        shootTimer -= Time.deltaTime;
        if (shootTimer > 0)
        {
            return;
        }
        // Of the knives back in their places and not shooting (a stuck knife counts as
        // shooting), the one pointing most nearly at the player is told to shoot.
        DeathKnife next = null;
        float best = -2;
        foreach (DeathKnife knife in knives)
        {
            if (knife == null || knife.SHOOTING || (knife.POS - POS).magnitude > 7)
            {
                continue;
            }
            float aim = Vector2.Dot((knife.POS - POS).normalized, (ikk.POS - knife.POS).normalized);
            if (aim > best)
            {
                best = aim;
                next = knife;
            }
        }
        if (next != null)
        {
            next.PrepareToShoot();
            shootTimer = shootDelay;
        }
    }
}
