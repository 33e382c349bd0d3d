/*
 * Start sets the level's music, chill and friendly flags, sound mode and presence text. Each
 * frame, snake entry is allowed only while fewer than three key ghosts exist, and number keys add
 * ghost ids to player stats.
 */
using System;
using UnityEngine;

public class FriendLevelScript : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }

    // Start is called before the first frame update
    void Start()
    {
        MusicBrain.Play("dude_ROOM");
        CurrentLevel.SetChill(true);
        CurrentLevel.SetFriendly();
        SFXBrain.SetFriendLevel();
        God.SetRichPresence("rich_in_friend");
    }

    // Update is called once per frame
    void Update()
    {
        // This is recomputed every frame, so it follows the count: two key ghosts allow snake
        // entry, and three block it.
        CurrentLevel.CANENTERSNAKES = God.KEY_GHOSTS.Count < 3; 

        // Keys 1 to 3 add ghost id 0, 1 or 2 to every player's stats.
        if(Input.GetKeyDown(KeyCode.Alpha1))
            for(int i = 0; i < God.IKKS.Count; i++)
            {
                God.IKKS[i].IKK.STATS.AddToList(IkkStats.ghosts, 0);
            }
        if(Input.GetKeyDown(KeyCode.Alpha2))
            for(int i = 0; i < God.IKKS.Count; i++)
            {
                God.IKKS[i].IKK.STATS.AddToList(IkkStats.ghosts, 1);
            }
        if(Input.GetKeyDown(KeyCode.Alpha3))
            for(int i = 0; i < God.IKKS.Count; i++)
            {
                God.IKKS[i].IKK.STATS.AddToList(IkkStats.ghosts, 2);
            }
    }
}
