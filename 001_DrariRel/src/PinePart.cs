/*
 * Sways one pine segment. A part with a parent keeps its starting offset from the parent, rotated
 * by the parent's local rotation, so chains of parts bend together. Nothing is updated while the
 * PineTree's agent is offscreen.
 */
using UnityEngine;

public class PinePart : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    public Vector2 LOCPOS { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public float LOCROT { get { return transform.localRotation.eulerAngles.z;} set { transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    
    public PinePart parent;
    private PineTree pine;
    private bool hasparent;
    private Vector2 startpos;
    private DoubleSine dsine;

    // Start is called before the first frame update
    void Start()
    {
        pine = GetComponentInParent<PineTree>();
        dsine = new DoubleSine();
        hasparent = parent != null;
        if(hasparent)
        {
            // The offset is taken in the shared local space, so parent and child must have the
            // same transform parent for it to hold.
            startpos = LOCPOS - parent.LOCPOS;
        }
        else
        {
            startpos = LOCPOS;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(pine.AGENT.OFFSCREEN) return;
        
        dsine.Update(Time.deltaTime * 0.1f);
        // Up*7 dominates the small wobble vector, so the part tilts only slightly around upright.
        LOCROT = Uhh.AngleFromVector(Vector2.up*7 + dsine.Dir(0));
        Vector2 parentpos = Vector2.zero;
        Vector2 trueoffset = startpos;
        if(hasparent)
        {
            parentpos = parent.LOCPOS;
            // The stored offset is rotated by the parent's current local angle before being added
            // to the parent's position.
            trueoffset = Uhh.RotatedVector(startpos, parent.LOCROT);
        }
        LOCPOS = parentpos + trueoffset + dsine.Dir(0) * 0.125f;
    }
}
