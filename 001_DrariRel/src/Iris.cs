/*
 * Places an iris relative to its parent transform so it appears to look at a point. Each frame it
 * looks at the Ikk God.ClosestIkk finds within 33 units of the owning agent. A call to LookAt sets
 * a point directly and pauses that automatic looking for 1.25 s. The offset is a fifth of the
 * distance, capped at length 1 and scaled per axis by irisMovement.
 */
using UnityEngine;

public class Iris : MonoBehaviour
{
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
    public Agent target;
    private Agent agent;
    private Transform owner;
    private float customLookTimer;
    public Vector2 irisMovement = Vector2.one;
    void Start()
    {
        agent = GetComponentInParent<Agent>();
        owner = transform.parent;
    }
    void Update()
    {
        if (customLookTimer > 0)
        {
            customLookTimer -= Time.deltaTime;
            return;
        }
        // If no Ikk is found, the iris stays where it was last placed.
        Agent subject = God.ClosestIkk(agent, 33f);
        if(subject != null)
        {
            target = subject;
            LookAtTarget();
        }
        
    }
    void LookAtTarget()
    {
        // An Ikk 3 units to the right gives (0.6,0), while one 10 units away is capped to (1,0).
        // An irisMovement of (0.5,1) would turn (1,0) into (0.5,0).
        Vector2 offset = (target.POS - POS) * 0.2f;
        if (offset.magnitude > 1)
        {
            offset = offset.normalized;
        }

        offset.x *= irisMovement.x;
        offset.y *= irisMovement.y;
        Vector2 p = owner.position;
        POS = p + offset;
    }
    public void LookAt(Vector2 p)
    {
        Vector2 toTarget = (p - POS) * 0.2f;
        if (toTarget.magnitude > 1)
        {
            toTarget = toTarget.normalized;
        }

        toTarget.x *= irisMovement.x;
        toTarget.y *= irisMovement.y;
        Vector2 pos = owner.position;
        POS = pos + toTarget;
        customLookTimer = 1.25f;
    }
}
