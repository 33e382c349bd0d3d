/*
 * LateUpdate keeps every active player agent on the allowed side of a one-way line through this
 * object and, if limitCamera is set, keeps the camera view from reaching past it. The clamp runs
 * after the frame's Update calls have moved the agents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvisibleWall : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }

    public bool bouncy;
    public bool limitCamera = true;
    public Vector2 blockDirection = Vector2.right;

    private void LateUpdate()
    {
        Limit(God.IKKS);
        if(limitCamera) CheckCamera();
    }

    private void Limit(List<Agent> agents)
    {
        foreach(Agent ikk in agents)
        {
            // Agents that are snake food, have a disabled resolver, or are dead players are
            // skipped.
            if(!ikk.SNAKEFOOD && !ikk.RESOLVER.DISABLED)
            {
                if(!ikk.IsIKK || !ikk.IKK.dead)
                {
                    Vector2 playerdif = POS - ikk.POS;
                    // A positive dot means the agent lies on the side opposite blockDirection. For
                    // a wall at x=0 with blockDirection right, an agent at (-1,3) is moved to
                    // (0.01,3).
                    if(Vector2.Dot(playerdif, blockDirection) > 0)
                    {
                        ikk.POS = POS - Uhh.Project(playerdif, Uhh.Perp(blockDirection)) + blockDirection * 0.01f;
                        // This turns the agent to face along the push when the wall is
                        // horizontal-facing.
                        if(blockDirection.x != 0 && Math.Sign(ikk.RESOLVER.LOOKDIR) != Math.Sign(blockDirection.x)) ikk.RESOLVER.LOOKDIR *= -1;
                        if(bouncy)
                        {
                            ikk.RESOLVER.VEL = blockDirection * 35;
                            ikk.RESOLVER.gravity = Vector2.down;
                            SFXBrain.Play("sfx/world1/blueberryPop", ikk);
                        }
                        // A synthetic collision is raised so onCollision listeners react as they
                        // would to a real hit against the wall.
                        Resolver.ColInfo info = new Resolver.ColInfo(ikk.gameObject, ikk.POS, ikk.RESOLVER.VEL, blockDirection, -blockDirection, false, true, false);
                        ikk.RESOLVER.onCollision?.Invoke(info);
                    }
                }
            }
        }
    }
    private void CheckCamera()
    {
        // This gives the screen-edge point in blockDirection: ortho size minus 1, with x widened
        // by the aspect ratio. When that edge would cross the wall, the camera is moved back.
        Vector2 corner = blockDirection.normalized * (CameraBrain.GetCurOrtho() - 1);
        corner.x *= CameraBrain.ScreenSizeRatio();
        Vector2 cornerdif = POS + corner  - CameraBrain.CUR_POS;
        if(Vector2.Dot(cornerdif, blockDirection) > 0)
        {
            CameraBrain.SetPos(POS + corner - Uhh.Project(cornerdif, Uhh.Perp(blockDirection)));
        }
    }
}
