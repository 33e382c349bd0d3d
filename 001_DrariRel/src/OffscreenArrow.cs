/*
 * Shows an arrow at the nearest screen edge while its parent agent is offscreen, and copies the
 * agent's colour. For IKK agents, the arrow hides once the agent is dead or SNAKEFOOD, and it
 * shrinks as OFFSCREEN_TIME grows. When hidden, the arrow is parked at God.NOWHERE with a zero
 * target scale.
 */
using UnityEngine;

public class OffscreenArrow : MonoBehaviour 
{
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
    public Vector2 LOCPOS
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
    public float LOCROT
    {
        get { return transform.localRotation.eulerAngles.z; }
        set { transform.localRotation = Quaternion.Euler(0, 0, value); }
    }

    #endregion
    
    Agent owner;
    Anim anim;
        
    void Start () 
    {
        owner = GetComponentInParent<Agent>();
        anim = GetComponent<Anim>();
    }

    void Update () 
    {
        bool show = owner.OFFSCREEN;
        // The IKK checks run after the OFFSCREEN read, so either of them can turn the arrow off.
        if(owner.IsIKK && owner.IKK.dead){show = false;}
        if(owner.IsIKK && owner.SNAKEFOOD){show = false;}

        if(show == true)
        {
            Vector2 target = owner.POS;
            Vector2 screenpos = Uhh.ClosestScreenEdge(target);
            Vector2 dir = (screenpos - target).normalized;

            anim.TARROT = dir;
            // dir points from the offscreen agent toward the edge point. Adding it moves the arrow
            // two units further onto the screen, scaled by CameraBrain.OrthoRatio.
            POS = screenpos + dir * 2 * CameraBrain.OrthoRatio();
            
            float scalefactor = 1;
            if(owner.IsIKK)
            {
                // Scale falls in a straight line: about 1 at an OFFSCREEN_TIME of 0, about 0.5 at
                // 1.5, and about 0 at 3. Values above 3 give a negative factor.
                scalefactor = (3 - owner.IKK.OFFSCREEN_TIME) * 0.333f;
            }
            anim.TARSCALE = Vector2.one * scalefactor;
            anim.COLOR = owner.ANIM.COLOR;
        }
        else
        {
            POS = God.NOWHERE;
            anim.TARSCALE = Vector2.zero;
        }
    }
}
