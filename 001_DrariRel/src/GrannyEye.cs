/*
 * Moves a Granny eye's pupil. While the granny is idle, the pupil leans toward the Ikk
 * God.ClosestIkk finds within 25 units, and when the granny is not idle it leans along the
 * granny's velocity. Otherwise it recentres. The pupil eases 5% per frame toward the eye position
 * plus that target.
 */
using UnityEngine;

public class GrannyEye : MonoBehaviour
{
    private Granny granny;
    public GameObject pupil;
    private Vector2 dirTarget;
    public float moveMax = 0.25f;
    public Vector2 POS
    {
        get
        {
            return this.transform.position;
        }
        set
        {
            this.transform.position = value;
        }
    }
    public float ROT
    {
        get
        {
            return this.transform.rotation.eulerAngles.z;
        }
        set
        {
            this.transform.rotation = Quaternion.Euler(0f, 0f, value);
        }
    }
    void Start()
    {
        granny = GetComponentInParent<Granny>();
    }
    void Update()
    {
        Agent agent = God.ClosestIkk(POS, 25f);
        if (agent != null && granny.isIdle)
        {
            // A tenth of the distance is used, capped at length 1. An Ikk 4 units to the right
            // gives (0.4,0) times 0.25, which is 0.1, and from 10 units on the offset is the full
            // moveMax.
            Vector2 toPlayer = (agent.POS - POS) * 0.1f;
            if (toPlayer.magnitude > 1f)
            {
                toPlayer = toPlayer.normalized;
            }
            dirTarget = toPlayer * moveMax;
        }
        else if (!granny.isIdle)
        {
            Vector2 velDir = granny.VEL;
            if(velDir.magnitude > 1f)
            {
                velDir = velDir.normalized;
            }
            dirTarget = Vector2.Lerp(dirTarget, velDir * moveMax, 0.15f);
        }
        else
        {
            dirTarget = Vector2.zero;
        }
        Vector2 pupilPos = pupil.transform.position;
        pupilPos = Vector2.Lerp(pupilPos, POS + dirTarget, 0.05f);
        pupil.transform.position = pupilPos;
    }
}
