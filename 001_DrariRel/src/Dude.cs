using UnityEngine;

/// <summary>
/// Head of the friend in the friend level; its hands reach for players around it.
/// </summary>
public class Dude : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }

    private Agent agent;
    public Agent AGENT { get { return agent; } }

    void Awake()
    {
        agent = GetComponent<Agent>();
    }

    /// <summary>
    /// Called every frame while a hand holds the listener; the head turns to face it.
    /// </summary>
    public void Talking(Agent listener)
    {
        agent.ANIM.lookdir = listener.POS.x < POS.x ? -1 : 1;
    }
}
