using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprite animator and tweener. Plays named frame ranges of sprites on REN and eases the rotation
/// and scale of the visual toward their targets. The visual is REN's transform: when REN sits on a
/// child it takes ROT, SCALE, lookdir and offset; when REN sits on this object, whose transform
/// belongs to the game code, it takes only SCALE and lookdir.
/// </summary>
public class Anim : MonoBehaviour {
    const float FRAMETIME = 1f / 12f;
    const float ROTATIONSPEED = 15f;

    public List<Sprite> sprites = new List<Sprite>();
    /// <summary>
    /// Length of the "idle" animation, which starts at frame 0 and needs no AddAnim.
    /// </summary>
    public int idleframes = 6;
    public int lookdir = 1;
    public Vector2 offset;
    /// <summary>
    /// How far the shown colour is washed toward white.
    /// </summary>
    public float exposure;
    public bool freezeRotation;
    /// <summary>
    /// Set when the object rotates its own transform; the visual is then not turned by ROT.
    /// </summary>
    public bool handleRotation;

    SpriteRenderer ren;
    // x is the first frame, y the number of frames.
    Dictionary<string, Vector2Int> anims = new Dictionary<string, Vector2Int>();
    static List<Sprite> blanks = new List<Sprite>();
    string curanim = "idle";
    int frame;
    float frametimer;
    bool loop = true;
    bool done;
    int shown = -1;

    Vector2 rot = Vector2.up;
    Vector2 tarrot = Vector2.up;
    Vector2 scale = Vector2.one;
    Vector2 tarscale = Vector2.one;
    Vector2 scalevel;
    float jigglespeed = 20f;
    float jiggledamp = 0.4f;
    Color color = Color.white;
    float blinktimer;

    bool based;
    Vector3 basescale;
    Vector3 basepos;
    Vector3 writtenscale;

    public SpriteRenderer REN { get { return ren; } }
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public Vector2 LOCPOS { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public Vector2 ROT { get { return rot; } set { rot = value; } }
    public Vector2 TARROT { get { return tarrot; } set { tarrot = value; } }
    public Vector2 SCALE { get { return scale; } set { scale = value; } }
    public Vector2 TARSCALE { get { return tarscale; } set { tarscale = value; } }
    public Color COLOR { get { return color; } set { color = value; } }
    public Color CURCOLOR {
        get {
            Color c = BLINKING ? Color.white : Color.Lerp(color, Color.white, exposure);
            c.a = color.a;
            return c;
        }
    }
    public bool BLINKING { get { return blinktimer > 0; } }
    public int SORTINGORDER { get { return ren.sortingOrder; } set { ren.sortingOrder = value; } }
    public string CURANIMNAME { get { return curanim; } }
    public int FRAME { get { return frame; } set { frame = value; } }
    public int FRAMEMAX { get { return Range(curanim).y; } }
    /// <summary>
    /// The current animation has shown its last frame through; a looping one then starts over.
    /// </summary>
    public bool ANIM_DONE { get { return done; } }

    void Awake() {
        ren = GetComponent<SpriteRenderer>();
        if (ren == null) ren = GetComponentInChildren<SpriteRenderer>();
        if (ren == null) {
            ren = new GameObject("sprite").AddComponent<SpriteRenderer>();
            ren.transform.SetParent(transform, false);
        }
    }

    public void AddAnim(int start, int length, string name) {
        anims[name] = new Vector2Int(start, length);
    }

    /// <summary>
    /// Switches to a named animation. Loading the one already playing keeps it running unless
    /// keepPlaying is false; a non-looping animation stops on its last frame.
    /// </summary>
    public void Load(string name, bool loop = true, bool keepPlaying = true) {
        this.loop = loop;
        if (keepPlaying && name == curanim) return;
        curanim = name;
        frame = 0;
        frametimer = 0;
        done = false;
    }

    public void Blink(float seconds) {
        blinktimer = seconds;
    }

    public void SetJiggleSpeed(float speed, float damping) {
        jigglespeed = speed;
        jiggledamp = damping;
    }

    /// <summary>
    /// Puts the current SCALE on the visual now instead of at the end of the frame.
    /// </summary>
    public void SetTransformScale() {
        ApplyScale();
    }

    void Update() {
        if (blinktimer > 0) blinktimer -= Time.deltaTime;

        Vector2Int range = Range(curanim);
        frametimer += Time.deltaTime;
        while (frametimer >= FRAMETIME) {
            frametimer -= FRAMETIME;
            if (frame < range.y - 1) frame++;
            else {
                done = true;
                if (loop) frame = 0;
            }
        }
        // The sprite is only set when the frame changes, so a still sprite set by hand stays.
        int index = range.x + frame;
        if (index != shown) {
            shown = index;
            ren.sprite = Frame(index);
        }

        if (!freezeRotation) {
            float a = Mathf.LerpAngle(Uhh.AngleFromVector(rot), Uhh.AngleFromVector(tarrot), Time.deltaTime * ROTATIONSPEED);
            rot = Uhh.VectorFromAngle(a);
        }

        // Scale is a damped spring, so squashes wobble back to their target.
        Vector2 force = (tarscale - scale) * (jigglespeed * jigglespeed) - scalevel * (2 * jiggledamp * jigglespeed);
        scalevel += force * Time.deltaTime;
        scale += scalevel * Time.deltaTime;
    }

    void LateUpdate() {
        ApplyScale();
        Transform visual = ren.transform;
        if (visual != transform) {
            visual.localPosition = basepos + (Vector3)offset;
            if (!handleRotation) visual.localRotation = Quaternion.Euler(0, 0, Uhh.AngleFromVector(rot));
        }
        ren.color = CURCOLOR;
    }

    void ApplyScale() {
        Transform visual = ren.transform;
        if (!based) {
            based = true;
            basescale = visual.localScale;
            basepos = visual.localPosition;
        } else if (visual.localScale != writtenscale) {
            // Something else set the scale since: that becomes the scale SCALE multiplies.
            basescale = visual.localScale;
        }
        writtenscale = new Vector3(basescale.x * scale.x * lookdir, basescale.y * scale.y, basescale.z);
        visual.localScale = writtenscale;
    }

    Vector2Int Range(string name) {
        Vector2Int range;
        if (anims.TryGetValue(name, out range)) return range;
        return new Vector2Int(0, idleframes);
    }

    // The art is missing, so frames beyond the sheet show blank placeholders.
    Sprite Frame(int index) {
        if (index < sprites.Count) return sprites[index];
        while (blanks.Count <= index) blanks.Add(new Sprite());
        return blanks[index];
    }
}
