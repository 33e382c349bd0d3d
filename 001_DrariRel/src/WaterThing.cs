/*
 * Sways a water plant by pointing its rotation along pushdir, a vector that springs back toward
 * "up" with sine sway added. When interactable, the velocity of the closest moving agent within 3
 * units pushes it aside. Start adds an Agent to this object so it can serve as the origin for that
 * search.
 */
using UnityEngine;

public class WaterThing : MonoBehaviour
{
    #region vars

    public bool mirrored;

    DoubleSine dsine;

    /// <summary>
    /// Rest direction; Update rotates it by the parent's angle.
    /// </summary>
    Vector2 gravity = Vector2.up;

    Agent agent;

    Vector2 pushdir;
    Vector2 pushvel;

    float rotvel;

    public float swayForce = 15;
    public float swaySpeed = 1;
    public float pushSpeed = 1;

    public bool interactable = true;

    #endregion vars

    #region posrot

    public Vector2 POS
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public float ROT
    {
        get
        {
            return transform.rotation.eulerAngles.z;
        }
        set
        {
            transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }

    #endregion posrot

    #region init

    void Start()
    {
        dsine = new DoubleSine();

        agent = gameObject.AddComponent<Agent>();

        pushdir = gravity;
    }

    #endregion init

    #region update

    void Update()
    {
        dsine.Update(Time.deltaTime * swaySpeed);

        if (interactable && agent != null)
        {
            Agent close = God.ClosestAgent(agent, 3, God.IsMoving);

            if (close != null)
            {
                // mirrored reverses the push.
                pushdir += close.RESOLVER.VEL * Time.deltaTime * (mirrored ? -1 : 1) * pushSpeed;
            }
        }

        Vector2 up = gravity;

        if(transform.parent != null)
        {
            up = Uhh.RotatedVector(gravity, transform.parent.rotation.eulerAngles.z);
        }

        // pushvel eases 5% per frame toward up·4 - pushdir + sway, so pushdir settles where it
        // equals up·4 plus the sway term.
        pushvel = Vector2.Lerp(pushvel, up * 4 - pushdir + dsine.Dir(0) * swayForce, 0.05f);

        pushdir += pushvel * Time.deltaTime * 16;

        // Only pushdir's direction matters here, not its length.
        ROT = Uhh.AngleFromVector(pushdir);
    }

    #endregion update
}
