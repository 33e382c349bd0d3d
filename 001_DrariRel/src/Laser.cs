/*
 * A beam drawn as a sprite stretched from a start point to the first solid within 22 units along
 * the aim. While the gun exists and no agent has been hit, CalcEndPos re-aims from the gun's shoot
 * position every frame of the attack and hold. For attackTime plus duration seconds the beam
 * raycasts agents and solids along its full length; it then narrows over fadeout seconds and dies.
 * After the second agent hit, the beam is cut short at that hit point.
 */
using UnityEngine;

public class Laser : Bullet
{
	public  Color			attackColor;
	public  Color			fadeColor;
	public  float			attackTime = 0.25f;
	public  float			duration = 0.5f;
	public  float			fadeout = 0.5f;
	private	Vector2			startpos;
	private	Vector2			endpos;
	private	Vector2			dir;
	private	float			timer;
	private	bool			hitwall;
    private bool flashed;
    private int wallhits;
    private int agentHits;
    public SpriteRenderer endLight;

    public override void Init()
    {
        wallhits = 0;
        if (GUN != null)
        {
            CalcEndPos(GUN.ShootPos());
        }
        else
        {
            CalcEndPos(POS);
        }
        
        hitwall = false;
        flashed = false;
        REN.size = new Vector2(0, REN.size.y);
    }
	private void CalcEndPos(Vector2 startpos, float maxlength = 22) {
        this.startpos = startpos;
        if (GUN != null)
        {
            // Direction comes from the gun rotation offset by 90 degrees times LOOKDIR.
            vel =  Uhh.VectorFromAngle(GUN.ROT - 90 * GUN.LOOKDIR);
        }
        RaycastHit2D hit = Physics2D.Raycast(startpos, vel.normalized, maxlength, God.SOLIDMASK);
		if (hit) {
			endpos = hit.point;
		}
		else {
			endpos = startpos + vel.normalized * (maxlength);
		}

        dir = endpos - startpos;
        ROT = Uhh.AngleFromVector(dir);
        REN.size = new Vector2(1, dir.magnitude);
        // The sprite's height is the beam length and its center is the midpoint, so a 10-unit beam
        // sits 5 units from startpos.
        POS = startpos + dir * 0.5f;
		hitwall = false;
        endLight.color = REN.color;
        endLight.transform.position = endpos;
	}

	public override void Draw() {

        timer += Time.deltaTime;
        if (agentHits == 0 && GUN!=null && timer < attackTime + duration)
        {
            CalcEndPos(GUN.ShootPos());
        }
		if (timer < attackTime + duration) {
            REN.size = Vector3.Lerp(REN.size, new Vector2(0.6f, REN.size.y), 0.3f);
            REN.sortingOrder = 777;

			RayAgents(startpos, endpos - startpos);
			RaySolid(startpos, endpos - startpos);

			if (!flashed) {
				ParticleBrain.BulletFlash(startpos, dir, REN.color, 1);
                flashed = true;
			}
		}
		else {
			if (timer < attackTime + duration + fadeout) {
                // lerp falls from 1 to 0 over fadeout. With the defaults, at timer 1.0 it is 0.5
                // and the width is 0.3.
                float lerp = 1 - ((timer - attackTime - duration) / fadeout);
                REN.size = new Vector2(lerp * 0.6f, REN.size.y);
                REN.sortingOrder = 90;
			}
			else {
				Die();
			}
		}
	}
	protected override void HitSolid(RaycastHit2D ray) {
        // Only the first three solid hits that find a Solid are processed; after that, wall hits
        // are ignored.
        if (wallhits > 2) { return; }
        if (!Uhh.Onscreen(ray.point, 4)) { return; }
        Solid solid = ray.collider.gameObject.GetComponent<Solid>();

		if (solid != null) {
            wallhits++;
			solid.BulletHit(this);
            if (solid.breakable)
            {
                print("test");
                // Hitting a breakable solid re-runs the end-point raycast from the same start.
                CalcEndPos(startpos);
            }
			ParticleBrain.BulletFlash(ray.point, ray.normal, REN.color, 1);
		}

		
		if (!hitwall) {
			hitwall = true;
		}
	}
	protected override void HitAgent(RaycastHit2D ray, Hitbox hitbox) {
        if (ShouldAvoid(hitbox)) { return; }

        if (!Uhh.Onscreen(ray.point, 4)) { return; }
        if (hitbox.shootable && !hitbox.AGENT.ANIM.BLINKING)
        {
            if (hitbox.onHit != null)
            {
                hitbox.onHit.Invoke(owner, vel);
            }
            hitbox.Hurt(owner, damage);
            hitbox.Push(ray.point, vel.normalized * 5);
            hitbox.Bleed(1, ray.point, ray.normal);
            REN.size = new Vector2(1, REN.size.y);
            ParticleBrain.BulletFlash(ray.point, ray.normal, REN.color, 1);
            agentHits++;
            // At the second hit, the beam is shortened to the hit distance, and re-aiming stops
            // because agentHits is no longer 0.
            if (agentHits == 2)
            {
                CalcEndPos(startpos, (ray.point - startpos).magnitude);
            }
        }
		
	}

}
