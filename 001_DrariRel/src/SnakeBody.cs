using UnityEngine;

/// <summary>
/// Marks the body of the exit snake; SnakeHead looks it up on its own object.
/// </summary>
public class SnakeBody : MonoBehaviour
{
}
