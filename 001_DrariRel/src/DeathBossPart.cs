/*
 * Makes a boss part sway. Its rotation eases toward a base angle plus a sine swing, and its
 * velocity drifts along a DoubleSine direction under friction. Rustle sets a burst that speeds up,
 * widens and sharpens the sway; the burst decays every frame. Other scripts steer the base angle
 * through SetTargetRotation and Rotate.
 */
using UnityEngine;

public class DeathBossPart : MonoBehaviour
{
    private Agent agent;
    private DoubleSine dsine;

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    private float startrot;

    private float rustleAmount;
    public float friction = 0.075f;



    private void Start()
    {
        agent = GetComponent<Agent>();
        dsine = new DoubleSine();
        startrot = ROT;
    }

    private void Update()
    {
        dsine.Update(Time.deltaTime * (0.25f + rustleAmount * 24f));
        // At rustleAmount 0, the swing is ±10 degrees with a lerp factor of 0.1. At 1, it is ±20
        // degrees with a factor of 0.95, so the part snaps to the swing.
        ROT = Mathf.LerpAngle(ROT, startrot + Mathf.Sin(dsine.sine1) * (10 + rustleAmount * 10), 0.1f + rustleAmount * 0.85f);

        agent.RESOLVER.VEL *= Mathf.Clamp01(1 - friction);
        agent.RESOLVER.VEL += dsine.Dir(0f) * (1 + rustleAmount * 12f) * Time.deltaTime;
        // Decays per frame, not per second: 0.952^14 ≈ 0.5, so a rustle halves in about 14 frames.
        rustleAmount *= 0.952f;
    }

    private void FixedUpdate()
    {
        agent.RESOLVER.Physics();
    }

    public void SetTargetRotation(float r)
    {
        startrot = r;
    }
    public void Rotate(float a)
    {
        startrot += a;
    }

    public void Rustle()
    {
        rustleAmount = 1;
    }
    public void StopRustle()
    {
        rustleAmount = 0;
    }


}
