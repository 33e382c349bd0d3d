/*
 * Each frame, runs the physics of the Agent on the same GameObject and, while that agent is not
 * grounded, calls Spin(44) on it.
 */
using UnityEngine;

public class BossKey : MonoBehaviour
{
    public Agent agent;

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    private void Start()
    {
        agent = GetComponent<Agent>();
    }

    private void Update()
    {
        agent.RESOLVER.Physics();

        if(agent.RESOLVER.GROUNDED == false)
        {
            agent.Spin(44);
        }
    }
}
