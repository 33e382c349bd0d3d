/*
 * Animates a feather under a Granny parent. A DoubleSine advances by speed times the frame time,
 * and its output wobbles the local rotation and adds a small drift to the position. Both are
 * rebuilt each frame from the local rotation and position captured in Start, so changes do not
 * accumulate.
 */
using UnityEngine;

public class GrannyFeather : MonoBehaviour
{
    private Anim anim;
    private Granny granny;
    public float speed = 5f;
    public float rotation = 10f;
    public float movement = 0.025f;
    private DoubleSine dsine;
    private float startrot;
    private Vector2 startpos;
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
    public Vector2 LOCPOS
    {
        get
        {
            return this.transform.localPosition;
        }
        set
        {
            this.transform.localPosition = value;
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
    public float LOCROT
    {
        get
        {
            return this.transform.localRotation.eulerAngles.z;
        }
        set
        {
            this.transform.localRotation = Quaternion.Euler(0f, 0f, value);
        }
    }
    void Start()
    {
        anim = GetComponent<Anim>();
        granny = GetComponentInParent<Granny>();
        dsine = new DoubleSine();
        startrot = LOCROT;
        startpos = LOCPOS;
    }
    void Update()
    {
        dsine.Update(Time.deltaTime * speed);
        // Multiplying the start rotation and the start x offset by LOOKDIR flips the base pose
        // with LOOKDIR's sign. The Anim is given LOOKDIR rounded to an integer.
        LOCROT = startrot * granny.LOOKDIR + Mathf.Sin(dsine.sine1) * rotation;
        Vector2 parentPos = transform.parent.position;
        POS = parentPos + new Vector2(startpos.x * granny.LOOKDIR, startpos.y) + dsine.Dir(0f) * movement;
        anim.lookdir = Mathf.RoundToInt(granny.LOOKDIR);
    }
}
