/*
 * Makes the object beat: whenever a timer runs out it sets a bigger target scale and randomly
 * nudges position and rotation, and each frame that scale eases back toward one.
 */
using UnityEngine;
using I2.Loc;

public class Heart : MonoBehaviour{
    Anim anim;

    public float movement = 0.5f;
    public float scale = 1.1f;
    public float rotation = 10f;

    public float thumpPause = 1.25f;
    public float thumpPauseShort = 0.25f;

    float thumpTimer;
    int state;

    //UTILS
    public Vector2 POS { get {return transform.position;} set { transform.position = value; } }
    public float ROT { get {return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(0,0,value); } }

    void Start(){
        anim = GetComponent<Anim>();
    }

    void Update(){

        thumpTimer -= Time.deltaTime;
        // Closes a tenth of the remaining gap per frame, so the shrink speed depends on frame
        // rate.
        anim.TARSCALE = Vector2.Lerp(anim.TARSCALE, Vector2.one, 0.1f);

        if (thumpTimer < 0 ) {
            anim.TARSCALE = new Vector2(scale,scale);
            POS += Uhh.RandomVector(movement);
            ROT += Random.Range(-1f,1f) * rotation;
            state = 1 - state;
            // Flipping state alternates long and short waits; with the defaults, going to state 1
            // gives 0.25 times 0.85 to 1.15, about 0.21 to 0.29 seconds.
            thumpTimer = state == 0 ? thumpPause : thumpPauseShort;
            thumpTimer *= Random.Range(0.85f,1.15f);
        }

    }
}
