/*
 * Puts the game into shop mode on load by making the current level chill and friendly, switching
 * sound effects to the friendly set, and starting the "shop" music.
 */
using UnityEngine;

public class ShopLevel : MonoBehaviour
{
    #region posrot

    public Vector2 POS
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public float ROT
    {
        get
        {
            return transform.rotation.eulerAngles.z;
        }
        set
        {
            transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }

    #endregion posrot

    // Start is called before the first frame update
    void Start()
    {
        // Runs once in Start; nothing here reverts these settings later.
        CurrentLevel.SetChill(true);
        CurrentLevel.SetFriendly();

        SFXBrain.SetFriendLevel();

        MusicBrain.Play("shop");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
