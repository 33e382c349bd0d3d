/*
 * Sets the level to a calm, friendly party state with its music, then checks player positions
 * against a polygon each frame until one is inside, at which point it sets a music parameter and
 * widens the camera once.
 */
using UnityEngine;

public class PartyZone : MonoBehaviour
{
    public PolygonCollider2D partyCollider;
    bool inside;
    private void Start()
    {
        CurrentLevel.SetChill(true);
        CurrentLevel.SetFriendly();
        MusicBrain.Play("party_ZONE");

        inside = false;
        God.SetRichPresence("rich_in_party");
        MusicBrain.SetParameter("inPartyZone", 0);
    }

    private void Update()
    {
        if(!inside)
        {
            for (int i = 0; i < God.IKKS.Count; i++)
            {
                if (partyCollider.OverlapPoint(God.IKKS[i].POS))
                {
                    inside = true;
                    MusicBrain.SetParameter("inPartyZone", 1);
                    CameraBrain.SetOrthoTarget(24);
                }
            }
        }
    }
}
