/*
 * Runs a door with one eye per KeyHand. While closed, it counts each frame how many hands grip a
 * ghost, sets each eye and indicator to match, and plays a cry as the count changes. Once every
 * hand grips, it locks the hands and points the camera at the door. Half a second later it turns
 * the color scheme black, then opens after five more seconds of growing shake. While open, it
 * wobbles its halves and eye parts and emits particles. When a player comes within 6 units, it
 * pulls every player to the door center; once all arrive, it swallows them, closes, and after 1.25
 * seconds builds the death world chain and loads the next level.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkullDoor : MonoBehaviour
{
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    /// <summary>
    /// Index i of this list pairs with hands[i], pupils[i], irises[i] and both lid lists. Each of
    /// those lists needs at least indicators.Count entries.
    /// </summary>
    public List<ColorBrain> indicators = new List<ColorBrain>();
    public List<SkullDoorSprite> pupils = new List<SkullDoorSprite>();
    public List<SkullDoorSprite> irises = new List<SkullDoorSprite>();
    public List<SkullDoorSprite> upperLids = new List<SkullDoorSprite>();
    public List<SkullDoorSprite> lowerLids = new List<SkullDoorSprite>();

    public Sprite closedUpper;
    public Sprite openUpper;
    public Sprite closedLower;
    public Sprite openLower;

    public Anim openLeft;
    public Anim openRight;
    public GameObject closedLeft;
    public GameObject closedRight;

    public GameObject leftHandle;
    public GameObject rightHandle;

    public Transform doorCenter;

    /// <summary>
    /// Set once every player has reached the door center. From then on, Update only runs
    /// CloseOnPlayer.
    /// </summary>
    private bool loadnextlevel;
    private bool pullingplayers;

    private DoubleSine dsine;

    private bool allHandsFilled;
    private bool swallowed;
    public bool SWALLOWED { get => swallowed; }
    public bool ALL_HANDS_FILLED { get => allHandsFilled; }


    public Agent AGENT { get => agent; }


    private Agent agent;
    private ResolverWalker resolver;
    private bool open;

    public bool OPEN { get => open; }

    /// <summary>
    /// Filled in Start, in the order FindObjectsOfType returns.
    /// </summary>
    private List<KeyHand> hands = new List<KeyHand>();

    private float openDelayTimer;
    private float openDelay;
    private float blackDelay;
    private int emptyHands;
    /// <summary>
    /// With openDelay 5 and a timer of 3.75, progress is 0.25. It reaches 1 as the timer drops
    /// below zero.
    /// </summary>
    public float OPENING_PROGRESS { get => Mathf.Clamp01(1 - (openDelayTimer / openDelay)); }

    private bool didHandsFilledBefore;
    private bool didHandsFilledWhenBlack;

    private float loadLevelTimer = 1.25f;

    private float particleTimer;
    private int particleCounter;
    private void Start()
    {
        dsine = new DoubleSine();
        agent = GetComponent<Agent>();
        resolver = GetComponent<ResolverWalker>();
        // Parents the handles to the open-half sprites so they follow their scaling and offset.
        leftHandle.transform.SetParent(openLeft.REN.transform);
        rightHandle.transform.SetParent(openRight.REN.transform);
        // Start also runs Close's shake and dust burst.
        Close();
        KeyHand[] khands = FindObjectsOfType<KeyHand>();
        for (int i = 0; i < khands.Length; i++)
        {
            this.hands.Add(khands[i]);
        }
        openDelayTimer = openDelay = 5;
        blackDelay = 0.5f;
        agent.OFFSCREENDISTANCE = 15;
    }

    private void FixedUpdate()
    {
        resolver.Physics();
    }

    private void Update()
    {
        if (GameSettings.DEBUGGING && Input.GetKeyDown(KeyCode.L))
        {
            if (open)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        // Nothing runs while a level is loading, so the swallow and load steps are not repeated
        // then.
        if (GameSettings.LOADINGLEVEL)
        {
            return;
        }

        if (loadnextlevel)
        {
            CloseOnPlayer();
        }
        else if (open)
        {
            // The sine runs at 20 times speed so the open door wobbles quickly.
            dsine.Update(Time.deltaTime * 20);


            #region UpdateBigEye
            {
                float lerp = 0.15f;
                openLeft.offset = Vector2.Lerp(openLeft.offset, dsine.Dir(0) * 0.125f, lerp);
                openRight.offset = Vector2.Lerp(openRight.offset, dsine.Dir(180) * 0.125f, lerp);

                // The counter runs across all three loops, so every eye part gets its own phase.
                // With 2 pupils, the first lower lid uses 43 + 2 × 31 = 105 degrees.
                int counter = 0;
                for (int i = 0; i < pupils.Count; i++)
                {
                    Vector2 pos = pupils[i].transform.localPosition;
                    // These drifts fight SkullDoorSprite.Update, which eases every part back
                    // toward its rest position, so the net effect is a jitter.
                    pos += dsine.Dir(30 + counter * 22) * (Time.deltaTime * 0.4f);
                    pupils[i].transform.localPosition = pos;

                    counter++;
                }

                for (int i = 0; i < lowerLids.Count; i++)
                {
                    Vector2 pos = lowerLids[i].transform.position;
                    pos += dsine.Dir(43 + counter * 31) * (Time.deltaTime * 0.4f);

                    // Lower lids are pushed down, and upper lids up, by 0 to 2 units per second as
                    // their sines swing.
                    pos += Vector2.down * (Time.deltaTime * (1 + Mathf.Sin(dsine.sine2)));

                    lowerLids[i].transform.position = pos;

                    counter++;
                }

                for (int i = 0; i < upperLids.Count; i++)
                {
                    Vector2 pos = upperLids[i].transform.position;
                    pos += dsine.Dir(78 + counter * 36) * (Time.deltaTime * 0.4f);
                    pos += Vector2.up * (Time.deltaTime * (1 + Mathf.Sin(dsine.sine1)));

                    upperLids[i].transform.position = pos;

                    counter++;
                }

                OpenParticles();
                LookForPlayers();
            }
            #endregion
        }
        else
        {
            // emptyHands counts hands NOT gripping, so it falls as hands fill; the change check below
            // sees it move.
            int previousEmptyHands = emptyHands;
            emptyHands = 0;
            allHandsFilled = true;
            for (int i = 0; i < hands.Count; i++)
            {
                if (hands[i].GRIPPING_GHOST == false)
                {
                    allHandsFilled = false;
                    emptyHands++;
                }
            }

            // On the first frame previousEmptyHands is 0, so this is true unless every hand
            // already grips.
            bool emptyHandsChanged = emptyHands != previousEmptyHands;

            for (int i = 0; i < indicators.Count; i++)
            {
                if (hands[i].GRIPPING_GHOST)
                {
                    // At most one eye cries per change: the gripping hand whose index equals the
                    // new empty count. With 3 hands and only hand 2 gripping, emptyHands is 2, so
                    // eye 2 cries.
                    if (emptyHandsChanged && emptyHands == i)
                    {
                        Cry(i);
                    }
                    indicators[i].value = ColorBrain.Value.enemybullet;
                    OpenEye(i);
                }
                else
                {
                    indicators[i].value = ColorBrain.Value.snake;
                    CloseEye(i);
                }
            }

            // The flag limits OnHandsFilled to the first time all hands grip, even if a hand later
            // lets go.
            if (allHandsFilled && didHandsFilledBefore == false)
            {
                OnHandsFilled();
            }

            if (allHandsFilled)
            {
                // Entering snakes is blocked for as long as every hand grips.
                CurrentLevel.CANENTERSNAKES = false;
                if (blackDelay > 0)
                {
                    blackDelay -= Time.deltaTime;
                }
                else
                {
                    if (didHandsFilledWhenBlack == false)
                    {
                        OnHandsFilledBlack();
                    }
                    openDelayTimer -= Time.deltaTime;
                    if (openDelayTimer < 0)
                    {
                        Open();
                    }
                    else
                    {
                        // The shake ramps from 0 to 3 over the 5-second delay; 2.5 seconds in, it
                        // is 1.5.
                        CameraBrain.Shake((openDelay - openDelayTimer) / openDelay * 3);
                    }
                }
            }
        }
    }

    private void OnHandsFilled()
    {
        didHandsFilledBefore = true;
        foreach (KeyHand k in hands)
        {
            k.LockEye();
        }
        CameraBrain.ClearFollowing();
        // The camera stops following anything else and follows only the door.
        CameraBrain.Follow(agent);
    }

    private void OnHandsFilledBlack()
    {
        didHandsFilledWhenBlack = true;
        MusicBrain.SetPaused(true);
        ColorScheme.Black();
        SFXBrain.Play("mjusic/open_door", this);
    }


    /// <summary>
    /// Called every frame after the pull ends. The Close call is guarded by open, so it and the
    /// white scheme happen only on the first call, while the players are re-parked each frame.
    /// </summary>
    private void CloseOnPlayer()
    {
        swallowed = true;
        if (open)
        {
            Close();
            ColorScheme.White();
        }
        for (int i = 0; i < God.IKKS.Count; i++)
        {
            God.IKKS[i].RESOLVER.DISABLED = true;
            God.IKKS[i].IKK.SetUncontrollable(0.5f);
            God.IKKS[i].RESOLVER.VEL = Vector2.zero;
            // Players are disabled and moved to God.NOWHERE, so they vanish into the door.
            God.IKKS[i].POS = God.NOWHERE;
            CameraBrain.Unfollow(God.IKKS[i]);
        }
        loadLevelTimer -= Time.deltaTime;
        if (loadLevelTimer < 0)
        {
            // Once the 1.25-second timer runs out, the scene is prepared, the death world chain is
            // built, and the next level from GameProgression is loaded, in that order.
            God.PrepareForSceneChange();
            GameProgression.CreateDeathWorldChain();
            GameSettings.LoadLevel(GameProgression.NextLevel());
        }
    }

    private void OpenParticles()
    {
        particleTimer -= Time.deltaTime;
        if (particleTimer < 0)
        {
            Vector2 pos = doorCenter.position;
            // Each burst steps 36 degrees with ±10 degrees of jitter and is flipped on even
            // counts. Count 2 aims opposite 72 degrees; count 3 aims near 108 degrees.
            Vector2 dir = Uhh.VectorFromAngle(particleCounter * 0.1f * 360 + Random.Range(-1, 1f) * 10);
            if (particleCounter % 2 == 0)
            {
                dir *= -1;
            }
            // Random.Range with two ints excludes the maximum, so speeds run from 15 to 24.
            ParticleBrain.CoinBling(pos, dir * Random.Range(15, 25), ColorScheme.SHADOW);
            ParticleBrain.BossBlood(pos, -dir * Random.Range(15, 25), ColorScheme.SHADOW);
            particleCounter++;
            // The next burst comes 0.05 to 0.125 seconds later.
            particleTimer = Random.Range(0.05f, 0.125f);
        }
    }

    private void OpenEye(int i)
    {
        // Moves the pupil's rest point 10% of the way toward the eye center each frame, shrinks
        // the pupil and enlarges the iris. SkullDoorSprite then eases the visible sprite toward
        // these values.
        pupils[i].STARTPOS = Vector2.Lerp(pupils[i].STARTPOS, new Vector2(0, 0), 0.1f);
        pupils[i].START_SCALE = Vector2.one * 0.4f;
        irises[i].START_SCALE = Vector2.one * 2.5f;
        upperLids[i].REN.sprite = openUpper;
        lowerLids[i].REN.sprite = openLower;
    }

    private void Cry(int eyeIndex)
    {
        ParticleBrain.Bloop(indicators[eyeIndex].transform.position, Vector2.up, ColorScheme.ENEMYBULLET);
        // The droplet is sorted three below the upper lid so it appears behind it.
        ParticleBrain.Droplet(pupils[eyeIndex].transform.position, Vector2.down * 0.1f, ColorScheme.Blue(), upperLids[eyeIndex].REN.sortingOrder - 3);
        CameraBrain.Shake(1f);
    }
    private void CloseEye(int i)
    {
        // A closed eye's pupil rest point drifts up toward (0, 0.175) and grows, while the iris
        // shrinks.
        pupils[i].STARTPOS = Vector2.Lerp(pupils[i].STARTPOS, new Vector2(0, 0.175f), 0.1f);
        pupils[i].START_SCALE = Vector2.one * 0.8f;
        irises[i].START_SCALE = Vector2.one * 1.25f;
        upperLids[i].REN.sprite = closedUpper;
        lowerLids[i].REN.sprite = closedLower;
    }

    private void Open()
    {
        open = true;
        closedLeft.SetActive(false);
        closedRight.SetActive(false); 
        // The halves start wide and flat (2, 0.9), and the target scale of one lets them settle.
        // The offsets start pushed apart, and Update's lerp pulls them back.
        openLeft.SCALE = new Vector2(2, 0.9f);
        openRight.SCALE = new Vector2(2, 0.9f);
        openLeft.TARSCALE = Vector2.one;
        openRight.TARSCALE = Vector2.one;

        openLeft.offset = new Vector2(1, 0);
        openRight.offset = new Vector2(-1, 0);

        ColorScheme.ResetColorScheme();

        CameraBrain.Shake(7f);

        MusicBrain.Play("death_WORLD");

        Vector2 pos = doorCenter.position;
        // Uses the current particleCounter, so the opening burst continues the angle sequence of
        // OpenParticles.
        Vector2 dir = Uhh.VectorFromAngle(particleCounter * 0.1f * 360 + Random.Range(-1, 1f) * 10);
        if (particleCounter % 2 == 0)
        {
            dir *= -1;
        }
        for (int i = 0; i < 3; i++)
        {
            ParticleBrain.BigDust(pos + Uhh.RandomVector(1), dir * Random.Range(15, 25), ColorScheme.SHADOW);
            ParticleBrain.Dust(pos + Uhh.RandomVector(1), -dir * Random.Range(15, 25), ColorScheme.SHADOW);
            ParticleBrain.Dust(pos + Uhh.RandomVector(1), -dir * Random.Range(15, 25), ColorScheme.SHADOW);
        }

        SFXBrain.Play("mjusic/open_door_bang", this);
    }
    private void Close()
    {
        open = false;
        openLeft.TARSCALE = Vector2.zero;
        openRight.TARSCALE = Vector2.zero;
        openLeft.SCALE = Vector2.zero;
        openRight.SCALE = Vector2.zero;
        closedLeft.SetActive(true);
        closedRight.SetActive(true);

        CameraBrain.Shake(5f);
        CurrentLevel.CANENTERSNAKES = true;

        Vector2 pos = doorCenter.position;
        // Six dust points in a vertical line, from 2 units below to 3 units above the door center.
        for (int i = -2; i <= 3; i++)
        {
            Vector2 d = Vector2.up * i;
            ParticleBrain.Dust(pos + d + Uhh.RandomVector(0, 0.2f), Uhh.RandomVector(2.5f, 7.5f), ColorScheme.SHADOW);
            ParticleBrain.CoinBling(pos + d + Uhh.RandomVector(0, 0.2f), Uhh.RandomVector(25, 35), ColorScheme.SHADOW);
        }
    }

    /// <summary>
    /// Takes over every player: their resolvers are turned off and they are moved directly each
    /// frame. Their velocity eases toward eight times the gap to the door center; a player 2 units
    /// away aims for a speed of 16. loadnextlevel is set once all players are within 0.25 units.
    /// </summary>
    private void PullPlayers()
    {
        bool stillpulling = false;
        for (int i = 0; i < God.IKKS.Count; i++)
        {
            God.IKKS[i].RESOLVER.DISABLED = true;
            God.IKKS[i].IKK.SetUncontrollable(0.5f);
            Vector2 dif = (Vector2)doorCenter.position - God.IKKS[i].POS;
            God.IKKS[i].RESOLVER.VEL = Vector2.Lerp(God.IKKS[i].RESOLVER.VEL, dif * 8, 0.2f);
            God.IKKS[i].POS += God.IKKS[i].RESOLVER.VEL * Time.deltaTime;
            if (dif.magnitude > 0.25f)
            {
                stillpulling = true;
            }
        }
        if (stillpulling == false)
        {
            loadnextlevel = true;
        }
    }

    private void LookForPlayers()
    {
        if (pullingplayers)
        {
            PullPlayers();
        }
        else
        {
            // Any player within 6 units triggers the pull, with no controllable or stun filter. A
            // grounded player is first made to jump.
            Agent ikk = God.ClosestIkk(agent, 6);
            if (ikk != null)
            {
                if (ikk.RESOLVER.GROUNDED)
                {
                    ikk.RESOLVER.Jump(15);
                }
                pullingplayers = true;
            }
        }
    }
}
