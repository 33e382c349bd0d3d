/*
 * Start spawns n SallyBaby agents unless they were activated before. Update watches for every baby
 * sharing one colour index. When that happens, it bursts particles on all of them, sets the
 * progression flag and begins a chain of GiveUpgrades calls. Each call turns one baby into an
 * upgrade and removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class SallySkele : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    public Vector2 LOCPOS { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public float LOCROT { get { return transform.localRotation.eulerAngles.z;} set { transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value)); } }

    public int n = 5;
    public GameObject babyPrefab;
    private List<SallyBaby> babies = new List<SallyBaby>();
    private bool spawnedStuff;

    // Start is called before the first frame update
    void Start()
    {
        // n is reset to 0 so that GiveBaby hands out indices 0 to n-1 as it counts back up.
        int howmanybabies = n;
        n = 0;
        if(GameProgression.ACTIVATED_SALLY_BABIES) return;
        for(int i = 0; i < howmanybabies; i++)
        {
            
            GiveBaby(POS);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(spawnedStuff)
        {
            return;
        }
        // With a single baby no match is checked, so at least two are needed.
        if(babies.Count > 1)
        {
            int index = babies[0].colorIndex;
            int matchCount = 0;
            for(int i = 1; i < babies.Count; i++)
            {
                if(index == babies[i].colorIndex)
                {
                    matchCount++;
                }
            }
            // All babies after the first matched the first one's colorIndex, so every colour is
            // equal.
            if(matchCount == babies.Count - 1)
            {
                
                // spawnedStuff stops this block from running again, and the flag keeps later
                // Starts from spawning new babies.
                spawnedStuff = true;
                for(int i = 0; i < babies.Count; i++)
                {
                    ParticleBrain.Bloop(babies[i].POS, Uhh.RandomVector(1), ColorScheme.Player(babies[i].colorIndex));
                    babies[i].agent.RESOLVER.VEL = Vector2.zero;
                }
                GameProgression.ACTIVATED_SALLY_BABIES = true;
                Invoke("GiveUpgrades", 0.25f);
            }
            
        }   
    }

    /// <summary>
    /// Each call consumes babies[0]: it spawns one upgrade there, emits particles, destroys the
    /// baby and schedules itself again. Five babies give five upgrades, 0.25 s plus 4*0.15 s apart,
    /// and the call on an empty list ends the chain.
    /// </summary>
    private void GiveUpgrades()
    {
        if(babies.Count > 0)
        {
            Spawner.RandomUpgrade(babies[0].POS, babies[0].agent.RESOLVER.VEL, true);
            for(int i = 0; i < 3; i++)
            {
                ParticleBrain.Blood(babies[0].POS, Uhh.RandomVector(1) * Random.Range(20, 30), ColorScheme.Player(babies[0].colorIndex));
            }
            ParticleBrain.Sweat(babies[0].POS, Uhh.RandomVector(1) * Random.Range(20, 30), ColorScheme.Player(babies[0].colorIndex));
            Destroy(babies[0].gameObject);
            SFXBrain.Play("sfx/world1/blueberryPop", this);
            babies.RemoveAt(0);
            Invoke("GiveUpgrades", 0.15f);
        }
    }

    /// <summary>
    /// The baby gets the current n as its index, and n is then incremented, so indices follow spawn
    /// order.
    /// </summary>
    public void GiveBaby(Vector2 pos)
    {
        SallyBaby baby = God.SpawnAgent(babyPrefab, pos).GetComponent<SallyBaby>();
        baby.target = transform;
        baby.SetIndex(n);
        babies.Add(baby);
        n++;
    }
}
