/*
 * A shop cat that faces a random way and hisses when a player hits it: the hiss lasts 2.25 s, adds
 * to the player's cats-bopped stat, plays a bounce sound and angers the shop clerk. Hits while it
 * is already hissing, or from non-player agents, are ignored.
 */
using UnityEngine;

public class ShopCat : MonoBehaviour
{
    private ShopClerk clerk;
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    private Agent agent;
    private Anim anim;
    private void Start() {
        clerk = FindObjectOfType<ShopClerk>();
        agent = GetComponent<Agent>();
        anim = GetComponent<Anim>();
        agent.onHurt += OnHurt;
        if (Uhh.Chance(50)) {
            anim.lookdir *= -1;
        }
        anim.AddAnim(1,1,"hiss");
    }


    float hissTimer;
    private bool HISSING {
        get { return hissTimer > 0; }
    }
    private void Update() {
        agent.ANIM.COLOR = ColorScheme.WHITE;
        if (HISSING) {
            hissTimer -= Time.deltaTime;
            // Runs once, on the frame the timer crosses zero, returning to idle with a stretch.
            if (!HISSING) {
                anim.Load("idle", true);
                anim.SCALE = new Vector2(0.75f,1.25f);
            }
        }
    }

    private void OnHurt(Agent a) {
        if (!HISSING) {
            if (a.IsIKK) {
                anim.SCALE = new Vector2(1.25f,0.75f);
                anim.Load("hiss",true);
                hissTimer = 2.25f;
                a.IKK.STATS.AddTo(IkkStats.catsBopped, a.gameObject, 1);
                SFXBrain.Play("sfx/itemBounce",this);
                clerk.Mad();
            }
        }
    }
}
