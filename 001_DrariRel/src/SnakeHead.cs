/*
 * Runs a snake head that players enter to leave a level, with the mouth state read from the
 * current animation name. It opens when entering is allowed and a controllable player is within 16
 * units, catches an airborne player within 2 units, and holds it at the mouth. Jump then closes
 * and swallows, and dash spits the player out or reopens the mouth. Swallowed agents stay parked
 * in eaten until a dash brings one back into an empty mouth. Once the mouth is closed on a player
 * and every player is snake food or dead, the next level loads after 0.75 s, once per snake.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeHead : MonoBehaviour
{
    private Agent agent;
    private WaddleMovement waddle;
    private SnakeBody body;
    private Agent inMouth;
    private DoubleSine dsine;
    /// <summary>
    /// Runs from 0 when open to 1 when closed. HoldInMouth uses it to draw the held agent back into
    /// the head.
    /// </summary>
    private float swallowingTimer;
    List<Agent> eaten = new List<Agent>();
    private float cooldown;
    private int eatenSortingOrder;
    private bool swallowedPlayer;
    private float timeSinceSwallowed;

    public bool gameStarter;
    public bool loadedLevel;
    public bool startChain;

    public bool loadCustomLevel;
    public string customLevel;

    private TileLight tileLight;
    public Vector2 POS
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public float ROT
    {
        get
        {
            return transform.rotation.eulerAngles.z;
        }
        set
        {
            transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }

    private bool OPEN
    {
        get
        {
            return agent.ANIM.CURANIMNAME == "open";
        }
    }
    private bool OPENING
    {
        get
        {
            return agent.ANIM.CURANIMNAME == "opening";
        }
    }
    private bool CLOSED
    {
        get
        {
            return agent.ANIM.CURANIMNAME == "closed";
        }
    }
    private bool CLOSING
    {
        get
        {
            return agent.ANIM.CURANIMNAME == "closing";
        }
    }
    private bool IDLE
    {
        get
        {
            return agent.ANIM.CURANIMNAME == "idle";
        }
    }

    public bool MOUTH_FULL
    {
        get
        {
            return inMouth != null;
        }
    }
    public Agent AGENT
    {
        get
        {
            return agent;
        }
    }

    public WaddleMovement WADDLE
    {
        get
        {
            return waddle;
        }
    }

    private bool ON_COOLDOWN
    {
        get
        {
            return cooldown > 0;
        }
    }

    private void Awake()
    {
        body = GetComponent<SnakeBody>();
        agent = GetComponent<Agent>();
        waddle = GetComponent<WaddleMovement>();
        tileLight = GetComponent<TileLight>();
    }

    private void Start()
    {
        dsine = new DoubleSine();

        agent.ANIM.AddAnim(7, 1, "awake");
        agent.ANIM.AddAnim(8, 9, "opening");
        agent.ANIM.AddAnim(16, 6, "open");
        agent.ANIM.AddAnim(20, 7, "closing");
        agent.ANIM.AddAnim(26, 4, "closed");
        agent.ANIM.Load("closed");
    }

    /// <summary>
    /// HandleAnimations runs before the offscreen, pause and loading checks, so the mouth state
    /// still updates then. Food is sought only when the mouth is fully open and past the Spit
    /// cooldown. Otherwise the nearby-player check opens the mouth.
    /// </summary>
    private void Update()
    {
        HandleAnimations();
        if (agent.OFFSCREEN)
            return;

        if (GameSettings.GAMEPAUSED)
        {
            return;
        }
        if (GameSettings.LOADINGLEVEL)
        {
            return;
        }
        if (cooldown >= 0)
            cooldown -= Time.deltaTime;

        LoadnextLevel();

        dsine.Update(Time.deltaTime);
        HoldEaten();

        if(MOUTH_FULL)
        {
            HoldInMouth();
        }
        else
        {
            if(OPEN && !ON_COOLDOWN)
            {
                LookForFood();
            }
            else
            {
                OpenIfPlayersNearby();
            }
        }
    }
    /// <summary>
    /// Moves the waddle position 17.5% of the remaining distance toward p per call.
    /// </summary>
    public void MoveTo(Vector2 p)
    {
        waddle.POS = Vector2.Lerp(waddle.POS, p, 0.175f);
    }

    public void SetupCustomLevel(string level)
    {
        loadCustomLevel = true;
        customLevel = level;
    }

    /// <summary>
    /// LoadnextLevel later passes the stored world name to GameProgression.CreateChain.
    /// </summary>
    public void StartChain(string worldName)
    {
        startChain = true;
        customLevel = worldName;
        CurrentLevel.DIFFICULTY = 0;
    }

    void OpenIfPlayersNearby()
    {
        if(CurrentLevel.CANENTERSNAKES)
        {
            if (God.ClosestIkk(agent, 16f, God.Controllable) != null)
            {
                OpenMouth();
            }
        }
    }
    /// <summary>
    /// With entering disabled, a closed or idle mouth settles on idle and returns early, which
    /// skips the swallow timer, and any other state starts closing. Re-enabling turns idle into an
    /// exclamation and an opening mouth. Opening and closing advance to open or closed when their
    /// animation ends.
    /// </summary>
    void HandleAnimations()
    {
        string anim = agent.ANIM.CURANIMNAME;

        if (CurrentLevel.CANENTERSNAKES == false)
        {
            if(CLOSED || anim =="idle")
            {
                agent.ANIM.Load("idle");
                return;
            }
            else
                CloseMouth();
        }
        else if(agent.ANIM.CURANIMNAME == "idle")
        {
            ParticleBrain.Exclam(POS, agent.ANIM.COLOR);
            OpenMouth();
        }

        if (anim == "closing")
        {
            if (agent.ANIM.ANIM_DONE)
            {
                agent.ANIM.Load("closed");
            }
        }
        if (anim == "opening")
        {
            if (agent.ANIM.ANIM_DONE)
            {
                agent.ANIM.Load("open");
            }
        }
        // Opening takes swallowingTimer from 1 to 0 in 0.5 s, and closing takes it from 0 to 1 in
        // about 0.17 s.
        if (OPEN || OPENING)
            swallowingTimer -= Time.deltaTime * 2; //Lerp towards 0
        if (CLOSED || CLOSING)
            swallowingTimer += Time.deltaTime * 6; //Lerp towards 1
        swallowingTimer = Mathf.Clamp01(swallowingTimer);
    }

    private void LoadnextLevel()
    {
        if (loadedLevel)
            return;
        // The wait restarts in CloseMouth. If any player is neither snake food nor dead,
        // swallowedPlayer is cleared and the mouth must close on a player again before a load.
        if (CLOSED && swallowedPlayer)
        {
            timeSinceSwallowed += Time.deltaTime;

            for (int i = 0; i < God.IKKS.Count; i++)
            {
                if (!God.IKKS[i].SNAKEFOOD && !God.IKKS[i].IKK.dead)
                {
                    swallowedPlayer = false;
                    return;
                }
            }
            for (int i = 0; i < God.IKKS.Count; i++)
            {
                if (!God.IKKS[i].IKK.HasGear(IkkGear.GearType.gun))
                    CurrentLevel.GUN_MISSING = true;

                if (!God.IKKS[i].IKK.HasGear(IkkGear.GearType.head))
                    CurrentLevel.HEAD_MISSING = true;

                if (!God.IKKS[i].IKK.HasGear(IkkGear.GearType.backpack))
                    CurrentLevel.BACKPACK_MISSING = true;
            }
            
            if (timeSinceSwallowed > 0.75f)
            {
                God.PrepareForSceneChange();

                if(gameStarter)
                {
                    //Reset stats
                    for (int i = 0; i < God.IKKS.Count; i++)
                    {
                        God.IKKS[i].IKK.STATS.Flush(God.IKKS[i].IKK);
                    }
                }

                // Load choice, in order: a started chain loads its first level, then a custom
                // level, then the next level on the progression path, else the current level
                // reloads. loadedLevel then halts this method and HoldEaten.
                if (startChain)
                {
                    GameProgression.CreateChain(customLevel);
                    GameSettings.LoadLevel(GameProgression.NextLevel());
                }
                else
                {
                    if (loadCustomLevel)
                    {
                        GameSettings.LoadLevel(customLevel);
                    }
                    else
                    {
                        if (GameProgression.OnPath())
                        {
                            GameSettings.LoadLevel(GameProgression.NextLevel());
                        }
                        else
                        {
                            GameSettings.ReloadLevel();
                        }
                    }
                }
                loadedLevel = true;
            }
        }        
    }

    void HoldEaten()
    {
        if (loadedLevel)
            return;

        // Each frame, eaten agents are moved to God.NOWHERE with physics off and players stay
        // uncontrollable. A player pressing dash while the mouth is empty returns to the mouth,
        // which opens. The i-- keeps the loop from skipping the entry that shifts into the removed
        // slot.
        for (int i = 0; i < eaten.Count; i++)
        {
            eaten[i].POS = God.NOWHERE;
            eaten[i].RESOLVER.DISABLED = true;

            if (eaten[i].IsIKK)
            {
                eaten[i].IKK.SetUncontrollable(0.25f);

                if (!MOUTH_FULL && eaten[i].IKK.DASHBUTTON)
                {
                    PutInMouth(eaten[i]);
                    eaten[i].POS = POS;
                    OpenMouth();
                    eaten.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    void HoldInMouth()
    {
        if (CLOSED)
        {
            eaten.Add(inMouth);
            inMouth = null;
            return;
        }

        float openDistance = 2.5f;

        Vector2 sway = dsine.Dir(0) * 0.1f;

        Vector2 facing = Uhh.VectorFromAngle(ROT);
        // The held agent sits swallowingTimer times 2.5 units behind the head along its facing,
        // plus a small sway. At a timer of 0.5 that is 1.25 units back, approached by a 20% lerp
        // each frame.
        Vector2 targetPos = POS + sway + facing * -swallowingTimer * openDistance;
        inMouth.POS = Vector2.Lerp(inMouth.POS, targetPos, 0.2f);
        inMouth.RESOLVER.DISABLED = true;
        inMouth.RESOLVER.VEL = Vector2.zero;
        if(inMouth.RESOLVER.InWATER == false)
        {
            inMouth.ANIM.TARROT = Uhh.VectorFromAngle(ROT);
        }
        else
        {
            inMouth.ANIM.TARROT = Vector2.Lerp(inMouth.ANIM.TARROT, inMouth.IKK.AIMDIR, 0.1f);
        }
        // Spit restores the sorting order saved in PutInMouth.
        inMouth.ANIM.SORTINGORDER = 460;

        if (inMouth.IsIKK)
        {
            inMouth.IKK.SHOOTINGOVERRIDE = true;
            // Aim swings toward the facing by the swallow amount, so it is unchanged while the
            // mouth is fully open.
            inMouth.IKK.AIMDIR = Vector2.Lerp(inMouth.IKK.AIMDIR, facing, swallowingTimer);
            if (!OPEN)
                inMouth.IKK.AIMDIR = Vector2.Lerp(inMouth.IKK.AIMDIR, Uhh.VectorFromAngle(ROT), 0.2f);
            inMouth.IKK.SetUncontrollable(0.125f);

            // Jump closes an open mouth, and the rest of the method is skipped once the mouth is
            // closed. Dash spits when the mouth is open and otherwise starts opening.
            if (inMouth.IKK.JUMPBUTTON)
            {
                if (OPEN)
                {
                    CloseMouth();
                }
                if (CLOSED)
                {
                    return;
                }
            }

            if (inMouth.IKK.DASHBUTTON)
            {
                if (OPEN)
                {
                    Spit();
                }
                else
                {
                    OpenMouth();
                }
            }
        }
    }

    private void Spit()
    {
        // Launches the agent at 20 times its rotation vector and undoes the held state. The 0.5 s
        // cooldown keeps LookForFood from catching it again at once.
        inMouth.RESOLVER.VEL = inMouth.ANIM.ROT * 20;
        inMouth.RESOLVER.ResetCollisionType();
        inMouth.ANIM.SORTINGORDER = eatenSortingOrder;
        inMouth.SNAKEFOOD = false;
        if (inMouth.IsIKK)
        {
            inMouth.IKK.SHOOTINGOVERRIDE = false;
            God.COMBO.Resume();
            inMouth.IKK.SetUncontrollable(0.05f);
            inMouth.IKK.ResetMoves();
        }
        inMouth = null;

        SFXBrain.Play("sfx/snakeCancel", this);
        agent.ANIM.SCALE = new Vector2(1.2f, 0.9f);
        cooldown = 0.5f;
    }

    void LookForFood()
    {
        float dist = 2f;
        Agent prey = God.ClosestIkk(agent, dist, God.NotStunned, God.NotGrounded, God.InSight, God.Controllable);

        if (prey != null)
        {
            PutInMouth(prey);
        }
    }
    void PutInMouth(Agent subject)
    {
        SFXBrain.Play("sfx/snakeEnter", this);
        inMouth = subject;
        eatenSortingOrder = inMouth.ANIM.SORTINGORDER;
        inMouth.SNAKEFOOD = true;
        agent.ANIM.SCALE = new Vector2(1.2f, 0.9f);

        if (subject.IsIKK)
        {
            // The combo pauses only when this catch leaves every player as snake food.
            bool everyoneInside = true;
            for (int i = 0; i < God.IKKS.Count; i++)
            {
                if(!God.IKKS[i].SNAKEFOOD)
                {
                    everyoneInside = false;
                }
            }
            if (everyoneInside)
            {
                God.COMBO.Pause();
            }
        }
    }

    void CloseMouth()
    {
        if (CLOSED || CLOSING || IDLE)
            return;
        agent.ANIM.Load("closing",false,false);
        agent.ANIM.SCALE = new Vector2(0.9f, 1.1f);
        // A full mouth swallows and sets inSnake to 1. swallowedPlayer, which LoadnextLevel waits
        // on, is set only for a player.
        if (MOUTH_FULL)
        {
            SFXBrain.Play("sfx/snakeSwallow", this);
            SFXBrain.SetGlobalParam("inSnake", 1);

            if (inMouth.IsIKK)
            {
                swallowedPlayer = true;
            }
            timeSinceSwallowed = 0;
        }
        else
        {
            SFXBrain.Play("sfx/snakeEnter", this);
        }

        tileLight.enabled = false;
    }

    void OpenMouth()
    {
        if (OPENING || OPEN)
            return;
        agent.ANIM.Load("opening", false, false);
        agent.ANIM.SCALE = new Vector2(1.2f, 0.8f);

        SFXBrain.Play("sfx/snakeOpen", this);
        tileLight.enabled = true;

        if (MOUTH_FULL)
        {
            SFXBrain.SetGlobalParam("inSnake", 0);
        }
    }
}
