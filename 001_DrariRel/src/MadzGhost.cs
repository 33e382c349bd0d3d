/*
 * Animates a floating ghost agent. Two DoubleSine instances sway the head and body Anims, the body
 * eases toward its start offset from the ghost passed through Uhh.RotatedVector with the head's
 * ROT, and the resolver velocity steers the ghost toward a drifting point around its start
 * position. Start reparents the scar sprites under the Anim renderers, and Update tints them
 * toward ColorScheme.SHADOW. The first time a Controllable Ikk comes within 7.5 units while the
 * ghost is onscreen, it shows a question particle, plays a sound and randomizes the colour scheme.
 * It re-arms only after no such Ikk is near.
 */
using UnityEngine;

public class MadzGhost : MonoBehaviour
{
    public SpriteRenderer headScars;
    public SpriteRenderer bodyScars;
    public Anim bodyAnim;
    public Anim headAnim;
    private Vector2 startpos;
    private Vector2 bodyStartPos;
    private Agent agent;
    private DoubleSine dsine;
    private DoubleSine dsine2;
    private bool questioned;
    public Vector2 POS
    {
        get
        {
            return this.transform.position;
        }
        set
        {
            this.transform.position = value;
        }
    }
    public float ROT
    {
        get
        {
            return this.transform.rotation.eulerAngles.z;
        }
        set
        {
            this.transform.rotation = Quaternion.Euler(0f, 0f, value);
        }
    }
    void Start()
    {
        agent = GetComponent<Agent>();
        dsine = new DoubleSine();
        dsine2 = new DoubleSine();
        startpos = POS;
        // The body offset is stored relative to the ghost so that Update can turn it with the head
        // and re-add it to the moving ghost position.
        bodyStartPos = bodyAnim.POS - POS;
        this.bodyScars.transform.SetParent(this.bodyAnim.REN.transform);
        this.headScars.transform.SetParent(this.headAnim.REN.transform);
    }
    void Update()
    {
        headScars.color = Color.Lerp(headAnim.COLOR, ColorScheme.SHADOW, 0.3f);
        headScars.color = bodyScars.color = Color.Lerp(bodyAnim.COLOR, ColorScheme.SHADOW, 0.3f);
        dsine.Update(Time.deltaTime);
        dsine2.Update(Time.deltaTime);
        headAnim.TARROT = dsine.Dir(0f) + Vector2.up * 8f;
        bodyAnim.TARROT = headAnim.ROT + dsine2.Dir(0f) * 0.7f;
        bodyAnim.POS = Vector2.Lerp(bodyAnim.POS, POS + Uhh.RotatedVector(bodyStartPos, Uhh.AngleFromVector(headAnim.ROT)), 0.05f);
        Vector2 target = startpos + dsine.Dir(0f);
        // Each frame the velocity closes 2.5% of the gap to the gap between target and position,
        // and FixedUpdate then applies it through the resolver's Physics.
        agent.RESOLVER.VEL = Vector2.Lerp(agent.RESOLVER.VEL, target - POS, 0.025f);
        if (agent.ONSCREEN)
        {
            if (God.ClosestIkk(agent, 7.5f, God.Controllable) != null)
            {
                if (!questioned)
                {
                    questioned = true;
                    ParticleBrain.Question(POS, bodyAnim.COLOR);
                    SFXBrain.Play("welvaviaFolder/catGhostInteract", this, "", 0f, "", 0f);
                    ColorScheme.RandomSingleColor();
                }

            }
            else
            {
                questioned = false;
            }
        }
    }
    void FixedUpdate()
    {
        agent.RESOLVER.Physics();
    }
}
