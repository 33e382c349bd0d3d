using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level entrance. Players kept from the last level, players who join by pressing jump and
/// respawning players wait inside it and come out one at a time along ROT.
/// </summary>
public class Butthole : MonoBehaviour
{
    public float spawnDelay = 0.5f;
    public float exitSpeed = 20f;

    Agent agent;
    List<Agent> inside = new List<Agent>();
    float spawnCooldown;

    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
    public Agent AGENT { get { return agent; } }

    void Awake()
    {
        agent = GetComponent<Agent>();
    }

    void Start()
    {
        // Players kept from the last level wait at NOWHERE as snake food; the dead stay dead.
        for (int i = 0; i < God.IKKS.Count; i++)
        {
            if (!God.IKKS[i].IKK.dead) PutInside(God.IKKS[i]);
        }
        // The key ghosts won from bosses are cleared with every level; they come in here again.
        for (int i = 0; i < GameSettings.BOSS_EYES_FOLLOWING; i++)
        {
            Spawner.SpawnKeyGhost(POS);
        }
        spawnCooldown = spawnDelay;
        GrabCamera();
        CameraBrain.SetPos(POS);
    }

    void Update()
    {
        if (spawnCooldown > 0) spawnCooldown -= Time.deltaTime;

        if (!GameSettings.LOADINGLEVEL && !GameSettings.GAMEOVER && !GameSettings.PAUSED)
        {
            Join();
        }

        for (int i = inside.Count - 1; i >= 0; i--)
        {
            if (inside[i] == null) inside.RemoveAt(i);
            else Hold(inside[i]);
        }

        if (inside.Count > 0 && spawnCooldown <= 0)
        {
            PopOut(inside[0]);
        }
    }

    /// <summary>
    /// A Rewired player who presses jump and has no character yet gets a new one.
    /// </summary>
    void Join()
    {
        for (int i = 0; i < 5; i++)
        {
            if (God.ButtonOnDown(i, "jump") && God.GetIkkWithId(i) == null)
            {
                Agent a = God.SpawnAgent(Spawner.IKKPREFAB, POS);
                a.IKK.SetControlID(i);
                a.AddToGodLists();
                PutInside(a);
            }
        }
    }

    public void PutInside(Agent a)
    {
        if (!inside.Contains(a)) inside.Add(a);
        a.SNAKEFOOD = true;
        a.SetHitboxEnabled(false);
        Hold(a);
    }

    void Hold(Agent a)
    {
        a.POS = POS;
        a.RESOLVER.VEL = Vector2.zero;
        a.RESOLVER.DISABLED = true;
        if (a.IsIKK) a.IKK.SetUncontrollable(0.1f);
    }

    void PopOut(Agent a)
    {
        inside.Remove(a);

        a.SNAKEFOOD = false;
        a.POS = POS;
        a.RESOLVER.ResetCollisionType();
        a.RESOLVER.VEL = Uhh.VectorFromAngle(ROT) * exitSpeed;
        a.SetHitboxEnabled(true);
        if (a.IsIKK)
        {
            // Undoes what the exit snake left on a swallowed player.
            a.IKK.SHOOTINGOVERRIDE = false;
            a.IKK.SetUncontrollable(0.05f);
            a.IKK.ResetMoves();
            a.IKK.PoopSetup();
        }
        God.COMBO.Resume();
        SFXBrain.SetGlobalParam("inSnake", 0);
        CurrentLevel.SpawnPlayer();

        CameraBrain.Unfollow(agent);
        CameraBrain.Follow(a);

        spawnCooldown = spawnDelay;
    }

    public void SetSpawnCooldown(float time)
    {
        spawnCooldown = time;
    }

    /// <summary>
    /// The camera follows the entrance alone until the next player comes out.
    /// </summary>
    public void GrabCamera()
    {
        CameraBrain.ClearFollowing();
        CameraBrain.Follow(agent);
    }
}
