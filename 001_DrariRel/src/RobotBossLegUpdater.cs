/*
 * Steps the boss's legs one at a time: every 0.2 to 0.3 s, the next NoodleLeg child found at start
 * is told to pull up, in round-robin order.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotBossLegUpdater : MonoBehaviour
{
    List<NoodleLeg> legs = new List<NoodleLeg>();
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    private void Start() {
        foreach (var leg in GetComponentsInChildren<NoodleLeg>()) {
            legs.Add(leg);
        }
    }


    float stepTimer;
    int legIndex;
    private void Update() {
        UpdateLegs();
    }

    /// <summary>
    /// Needs at least one leg, since the index is taken modulo the leg count; legIndex is
    /// incremented first, so the first leg pulled is index 1.
    /// </summary>
    void UpdateLegs() {
        stepTimer -= Time.deltaTime;
        if (stepTimer < 0) {
            legIndex++;
            stepTimer = Random.Range(0.2f,0.3f);
            legs[legIndex % legs.Count].PullUp();
        }
    }
}
