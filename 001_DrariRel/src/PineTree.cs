/*
 * Caches the Agent on Start and runs its resolver's Physics each FixedUpdate. AGENT is what
 * PinePart reads to skip animation while the tree is offscreen.
 */
using UnityEngine;

public class PineTree : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    public Vector2 LOCPOS { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public float LOCROT { get { return transform.localRotation.eulerAngles.z;} set { transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    public Agent AGENT { get { return agent; } }

    private Agent agent;


    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<Agent>();
    }

    private void FixedUpdate()
    {
        agent.RESOLVER.Physics();
    }
}
