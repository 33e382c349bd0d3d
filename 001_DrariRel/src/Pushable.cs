/*
 * Damped spring sway. An aim vector is pulled back toward targetAim through a smoothed velocity.
 * An IKK agent within 4 units above that is moving or airborne adds its own velocity to aim and
 * fires onPush, at most once per half second. The rotation follows the aim's angle, kept within 45
 * degrees of the target. VEL exposes the spring velocity so other code, such as Flower, can nudge
 * it.
 */
using UnityEngine;

public class Pushable : MonoBehaviour 
{
	public Agent.Interaction onPush;

	public Vector2 targetAim = Vector2.up;
	public float speed = 4, z = 0.1f, pushMod = 0.5f;

	Agent agent;
	Vector2 vel, aim;
    float cooldown;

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
    public Vector2 VEL
    {
        get
        {
            return vel;
        }
        set
        {
            vel = value;
        }
    }

    #endregion

    void Start () 
    {
		agent = GetComponent<Agent>();
    }

    void Update () 
    {
        // Offscreen objects skip both pushing and the spring, so they hold their last pose.
        if(agent.OFFSCREEN) {return;}

		Agent pushie = God.ClosestIkk(agent, 4, God.IsAbove);

		if(pushie != null)
		{
			if(pushie.RESOLVER.IS_MOVING || !pushie.RESOLVER.GROUNDED)
			{
				aim += pushie.RESOLVER.VEL * pushMod;
				// cooldown starts at 0 and must drop below 0 first, so onPush can fire no earlier
				// than the second Update. After that it fires at most once per 0.5 seconds.
				if(cooldown < 0 && onPush != null) 
				{
					onPush(pushie);
					cooldown = 0.5f;
				}
			}
		}

		if(cooldown >= 0) {cooldown -= Time.deltaTime;}

		float angle = Uhh.AngleFromVector(aim);

		float targetAngle = Uhh.AngleFromVector(targetAim);

		float maxRotDif = 45f;
		float anglediff = Mathf.DeltaAngle(angle, targetAngle);

		// Past 45 degrees from target, the angle is clamped to within 45 of the target.
		if(Mathf.Abs(anglediff) > maxRotDif)
		{
			// Example: with a target of 90 and an aim angle of 150, anglediff is -60 and Sign(60)
			// is 1, so the angle becomes 90 + 45 = 135.
			angle = targetAngle + (Mathf.Sign(-anglediff) * maxRotDif);
		}

		// Rotation closes 25% of the gap to the clamped angle each frame, taking the short way
		// round.
		ROT = Mathf.LerpAngle(ROT, angle, 0.25f);

		Vector2 diff = targetAim - aim;

		// The velocity eases toward the offset times speed, with z as the blend amount. This makes
		// aim spring back toward targetAim instead of jumping there.
		vel = Vector2.Lerp(vel, diff * speed, z);
		aim += vel * Time.deltaTime;

		Debug.DrawRay(POS, aim, Color.red);
		Debug.DrawRay(POS, targetAim, Color.green);
    }
}
