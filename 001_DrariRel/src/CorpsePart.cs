/*
 * Turns a copy of another object into a loose falling piece. GetComponents reads the subject's
 * Anim, SpriteRenderer and ColorBrain. Setup then copies the sprite, a darkened tint, position,
 * rotation and scale, and launches the piece upward. Setup relies on the Agent and Anim fetched in
 * Awake. Once spawned, Update slowly raises the physics weight and spins the piece while it is
 * airborne.
 */
using System;
using UnityEngine;

public class CorpsePart : MonoBehaviour {
    bool spawned = false;

    float shrinkSpeed;
    float rotateSpeed;

    Anim anim;
    SpriteRenderer copyRen;
    ColorBrain copyColorBrain;
    Agent _agent;
    Anim _anim;
    ColorBrain _colorBrain;

    #region ShortcutProperties
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
    public Vector2 VEL { get { return _agent.RESOLVER.VEL; } set { _agent.RESOLVER.VEL = value; } }
    #endregion

    void Awake() {
        _agent = GetComponent<Agent>();
        _anim = GetComponent<Anim>();
    }

    void Update() {
        if (spawned) {
            // Moves weight 1% of the remaining gap toward 55 each frame, so the approach slows as
            // it nears 55 and depends on frame rate.
            _agent.RESOLVER.weight = Mathf.Lerp(_agent.RESOLVER.weight, 55, 0.01f);
            if (!_agent.RESOLVER.GROUNDED) {
                // Spin rate in degrees per second is (vel.y + vel.x) times the sign of vel.x times
                // 5; velocity (4, 6) gives 50, and (-4, 6) gives -10.
                ROT += (_agent.RESOLVER.VEL.y + _agent.RESOLVER.VEL.x) * Mathf.Sign(_agent.RESOLVER.VEL.x) * Time.deltaTime * 5;
            }
        }
    }

    public void GetComponents(GameObject subject) {
        anim = subject.GetComponent<Anim>();
        copyRen = subject.GetComponent<SpriteRenderer>();
        copyColorBrain = subject.GetComponent<ColorBrain>();
        // A ColorBrain is only added when the subject has one; it copies lightness, value and
        // ignoreSingleColor.
        if (copyColorBrain != null) {
            _colorBrain = gameObject.AddComponent<ColorBrain>();
            _colorBrain.lightness = copyColorBrain.lightness;
            _colorBrain.value = copyColorBrain.value;
            _colorBrain.ignoreSingleColor = copyColorBrain.ignoreSingleColor;
        }
    }

    public void Setup() { //call from outside after GetComponents. Called on parent or else the rotation is wrong
        if (anim != null) {
            _anim.sprites[0] = anim.REN.sprite;
            _anim.COLOR = Color.Lerp(anim.COLOR, ColorScheme.BLACK, 0.25f);

            POS = anim.POS;
            ROT = Uhh.AngleFromVector(anim.ROT);
            transform.localScale = anim.REN.transform.lossyScale; //gibbing animations have scaled down bones so easier to use the imported scale
        } else {
            _anim.sprites[0] = copyRen.sprite;
            _anim.COLOR = Color.Lerp(copyRen.color, ColorScheme.BLACK, 0.25f);
            POS = copyRen.transform.position;
            ROT = copyRen.transform.rotation.eulerAngles.z;
            transform.localScale = copyRen.transform.lossyScale;
        }

        _agent.RESOLVER.VEL = Vector2.up * 10 + Uhh.RandomVector(15, 50);
        rotateSpeed = UnityEngine.Random.Range(70f, 120f);
        spawned = true;
    }
}
