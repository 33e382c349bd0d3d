using UnityEngine;

/// <summary>
/// One foot of the BirdBoss. The boss steers it through its resolver; the foot runs the physics.
/// </summary>
public class BirdFoot : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }

    [HideInInspector]
    public Resolver resolver;

    void Awake()
    {
        resolver = GetComponent<Resolver>();
    }

    void FixedUpdate()
    {
        resolver.Physics();
    }
}
