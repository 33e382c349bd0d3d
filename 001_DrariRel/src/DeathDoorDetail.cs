/*
 * Start records the local pose, and every pose Update sets is measured from it.
 */
using UnityEngine;

public class DeathDoorDetail : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public Vector2 LOCPOS { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    public float LOCROT { get { return transform.localRotation.eulerAngles.z;} set { transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value)); } }

    public Vector2 movement;
    public float rotation;

    private Vector2 startpos;
    private float startrot;
    private DoubleSine dsine;
    private SkullDoor door;

    // Start is called before the first frame update
    void Start()
    {
        door = GetComponentInParent<SkullDoor>();
        startpos = LOCPOS;
        startrot = LOCROT;
        dsine = new DoubleSine();
    }

    // Update is called once per frame
    void Update()
    {
        if(door.AGENT.OFFSCREEN) return;
        
        float tilt = rotation;

        Vector2 wobble = dsine.Dir()*0.1f;
        Vector2 offset = new Vector2(movement.x * wobble.x, movement.y * wobble.y);

        // Opening case: with OPENING_PROGRESS 0.5, the sine gets a time step of deltaTime*10, the
        // offset is scaled by 1, and the tilt becomes (rotation+0.2)*2. At 0 the piece holds
        // still.
        if(!door.SWALLOWED && door.ALL_HANDS_FILLED && !door.OPEN)
        {
            dsine.Update(Time.deltaTime * 20 * door.OPENING_PROGRESS);
            offset *= 2 * door.OPENING_PROGRESS;
            offset += startpos.normalized * ((1 + Mathf.Sin(dsine.sine1) * 0.5f) * 0.333f * door.OPENING_PROGRESS);
            tilt = (tilt + 0.2f) * 4 * door.OPENING_PROGRESS;
        }
        else if(door.OPEN)
        {
            // Once open, the piece keeps a fixed-rate, smaller push outward along its start
            // direction.
            dsine.Update(Time.deltaTime * 13.376942f);
            offset += startpos.normalized * ((1 + Mathf.Sin(dsine.sine1) * 0.5f) * 0.04f * door.OPENING_PROGRESS);
            tilt = (tilt + 0.2f) * 1 * door.OPENING_PROGRESS;
        }
        else
            dsine.Update(Time.deltaTime);

        // Each frame the position closes 20% of the gap to its target, so sudden changes in offset
        // are smoothed. The rotation is set directly.
        LOCPOS = Vector2.Lerp(LOCPOS, startpos + offset, 0.2f);
        LOCROT = startrot + Mathf.Sin(dsine.sine1) * tilt;
    }
}
