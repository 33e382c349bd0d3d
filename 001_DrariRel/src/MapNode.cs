using UnityEngine;

/// <summary>
/// Node of the world map. It sits at an offset from its parent node (from the map's centre when it
/// has none); the offset grows with the map's scale and turns with the rotation of every parent
/// above it, so rotating a node swings the nodes hanging from it around it.
/// </summary>
public class MapNode : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }

    private MapBrain brain;
    private MapNode parent;
    private Vector2 offset;
    private float rotation;
    private float targetRotation;
    private Vector2 push;
    private Vector3 baseScale;

    /// <summary>
    /// Where the node rests, before any push.
    /// </summary>
    private Vector2 PLACE
    {
        get
        {
            if (parent == null) return brain.POS + offset * brain.SCALE;
            return parent.PLACE + Uhh.RotatedVector(offset, parent.TURN) * brain.SCALE;
        }
    }

    /// <summary>
    /// Rotation handed down to the children: this node's own plus its parents'.
    /// </summary>
    private float TURN
    {
        get { return (parent == null ? 0 : parent.TURN) + rotation; }
    }

    void Awake()
    {
        baseScale = transform.localScale;
    }

    public void Setup(MapBrain brain, Vector2 offset)
    {
        this.brain = brain;
        this.offset = offset;
    }

    public void SetParent(MapNode parent)
    {
        this.parent = parent;
    }

    public void Rotate(float angle)
    {
        targetRotation += angle;
    }

    public void RandomPush()
    {
        push = Uhh.RandomVector(0.25f);
    }

    void Update()
    {
        rotation = Mathf.Lerp(rotation, targetRotation, 0.1f);
        push = Vector2.Lerp(push, Vector2.zero, 0.1f);
        POS = PLACE + push * brain.SCALE;
        // Grows and shrinks with the map, at the prefab's own size when fully shown.
        transform.localScale = baseScale * (brain.SCALE / brain.displayScale);
    }
}
