using UnityEngine;

/// <summary>
/// The playable area of a level: a box of the given size centred on this object.
/// </summary>
public class LevelBounds : MonoBehaviour
{
    public Vector2 size = Vector2.one;

    public Vector2 RandomPoint()
    {
        Vector2 center = transform.position;
        return center + new Vector2(Random.Range(-0.5f, 0.5f) * size.x, Random.Range(-0.5f, 0.5f) * size.y);
    }
}
