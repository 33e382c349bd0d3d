/*
 * Tints a sprite part of the way toward white, picking a new tint at random intervals, with the
 * parent Anim's color as the base.
 */
using UnityEngine;

public class Flicker : MonoBehaviour
{
    Anim anim;
    public Vector2 POS
    {
        get { return this.transform.position; }
        set { this.transform.position = value; }
    }
    public float ROT
    {
        get { return this.transform.rotation.eulerAngles.z; }
        set { this.transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    SpriteRenderer ren;
    private void Start()
    {
        ren = GetComponent<SpriteRenderer>();
        anim = GetComponentInParent<Anim>();
    }
    float timer;
    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            // A blend of 10 to 25 percent toward white is chosen and held for 0.25 to 1 seconds.
            // Timer starts at 0, so the first frame picks one.
            ren.color = Color.Lerp(anim.COLOR, ColorScheme.WHITE, Random.Range(0.1f, 0.25f));
            timer = Random.Range(0.25f, 1f);
        }
    }



}
