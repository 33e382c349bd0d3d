using UnityEngine;

/// <summary>
/// The death-world boss; its knives orbit and aim at its position.
/// </summary>
public class DeathBoss : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
}
