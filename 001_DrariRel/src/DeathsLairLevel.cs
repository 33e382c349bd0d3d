using UnityEngine;

/// <summary>
/// Death's lair: entered after a game over, the dead players go and a new run begins; sets the
/// lair's colours and music.
/// </summary>
public class DeathsLairLevel : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }

    void Start()
    {
        // The dead go before PlayerDeathBrain's death delay could end the run here again.
        if (GameSettings.GAMEOVER)
        {
            for (int i = 0; i < God.IKKS.Count; i++)
            {
                Destroy(God.IKKS[i].gameObject);
            }
            GameSettings.NewGame();
        }
        ColorScheme.IN_DEATHSLAIR = true;
        MusicBrain.Play(MusicNames.deathsLair);
    }
}
