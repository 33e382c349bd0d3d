using UnityEngine;

/// <summary>
/// Pedestal that shows a gun in SingleFightLevel.
/// </summary>
public class Altar : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }

    /// <summary>
    /// The agent shown on the altar.
    /// </summary>
    public Agent subject;

    public Sprite antiqueSprite;

    public void TurnAntique()
    {
        GetComponent<SpriteRenderer>().sprite = antiqueSprite;
    }
}
