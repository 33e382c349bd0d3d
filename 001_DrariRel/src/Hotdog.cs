/*
 * Animates a hotdog agent that bobs and tilts around its start position using a DoubleSine. When
 * an Ikk comes within 2 units, it makes every child Iris look away from that Ikk for 2.5 seconds.
 * No new Ikk is checked while that timer runs, and after it ends the next nearby Ikk restarts it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hotdog : MonoBehaviour
{
    private List<Iris> irises = new List<Iris>();
    private Agent agent;
    private DoubleSine dsine;
    private Vector2 startpos;
    private float embarrassedTimer;
    private Agent lickedSubject;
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
        startpos = POS;
        foreach(Iris iris in GetComponentsInChildren<Iris>())
        {
            irises.Add(iris);
        }
        
    }
    void Update()
    {
        dsine.Update(Time.deltaTime * 0.25f);
        if (embarrassedTimer > 0)
        {
            embarrassedTimer -= Time.deltaTime;
            // The Ikk's position is mirrored through the hotdog, so a hotdog at (0,0) with an Ikk
            // at (1,0) looks toward (-1,0). Each LookAt also holds the iris there for 1.25 s.
            Vector2 awayPos = POS + (POS - lickedSubject.POS);
            foreach(Iris iris in irises)
            {
                iris.LookAt(awayPos);
            }
        }
        else
        {
            Agent subject = God.ClosestIkk(agent, 2f);
            if (subject != null)
            {
                lickedSubject = subject;
                embarrassedTimer = 2.5f;
            }
        }
        float tilt = Mathf.Sin(dsine.sine1) * 7f;
        ROT = Mathf.LerpAngle(ROT, tilt, 0.1f);
        float bobHeight = 0.5f;
        // The position is rebuilt from startpos each frame, moving up to 0.5 above and below it.
        POS = startpos + Mathf.Sin(dsine.sine2) * Vector2.down * bobHeight;
    }
}
