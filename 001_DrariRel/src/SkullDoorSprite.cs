/*
 * Stores a sprite's local position and scale in Awake as rest values and eases both toward them
 * every frame. SkullDoor changes the rest values through STARTPOS and START_SCALE and nudges the
 * position, so those changes settle gradually.
 */
using UnityEngine;

public class SkullDoorSprite : MonoBehaviour
{
    private SpriteRenderer ren;


    private Vector2 startpos;
    private Vector2 startScale;

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    public Vector2 LOCPOS { get => transform.localPosition; set => transform.localPosition = value; }
    public float LOCROT { get => transform.localRotation.eulerAngles.z; set => transform.localRotation = Quaternion.Euler(0, 0, value); }

    public Vector2 STARTPOS { get => startpos; set => startpos = value; }
    public Vector2 START_SCALE { get => startScale; set => startScale = value; }


    public SpriteRenderer REN { get => ren; }

    private void Awake()
    {
        ren = GetComponent<SpriteRenderer>();
        startpos = LOCPOS;
        startScale = transform.localScale;
    }

    private void Update()
    {
        // The easing is per frame: a gap of 1 shrinks to 0.9, then 0.81, so settling speed depends
        // on frame rate.
        transform.localScale = Vector3.Lerp(transform.localScale, startScale, 0.1f);
        LOCPOS = Vector2.Lerp(LOCPOS, startpos, 0.1f);
    }
}
