/*
 * While the owner holds jump and is either falling or already floating, each physics step cancels
 * part of the velocity along gravity and then damps the rest toward zero. The first such step
 * plays a sound, squashes the owner and emits particles. Releasing jump, or being neither falling
 * nor floating, ends the float.
 */
using UnityEngine;

public class FloatHead : MonoBehaviour
{
    private Head head;
    private bool floating;

    private float maxFloatTime = 3;

    #region Get/Set

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    #endregion Get/Set

    private void Start()
    {
        head = GetComponent<Head>();
    }
    private void FixedUpdate()
    {
        if (head.GEAR.HAS_OWNER)
        {
            Resolver resolver = head.GEAR.owner.resolver;

            if (head.GEAR.owner.JUMPBUTTONPRESSED)
            {
                if (head.GEAR.owner.FALLING || floating)
                {
                    Vector2 fallVel = Uhh.Project(-resolver.VEL, resolver.gravity);
                    // In FixedUpdate, Time.deltaTime is the fixed step, so a 0.02 step gives a
                    // factor of 0.8.
                    resolver.VEL += fallVel * (40 * Time.deltaTime);
                    resolver.VEL = Vector2.Lerp(resolver.VEL, Vector2.zero, Uhh.CoefficientAdjustment(0.1f, 120));

                    if (!floating)
                    {
                        SFXBrain.Play("sfx/player/heads/01FloatHold", this);
                        head.GEAR.owner.anim.SCALE = new Vector2(1.2f, 0.8f);
                        ParticleBrain.Bloop(transform, POS, -head.AGENT.ANIM.ROT, head.AGENT.ANIM.COLOR);
                        // Set after the effects so they fire once per float, not on every step.
                        floating = true;
                    }
                }
                else
                {
                    floating = false;
                }
            }
            else
            {
                floating = false;
            }
        }
    }
}
