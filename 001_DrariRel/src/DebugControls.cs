/*
 * In debug mode only, maps keys to test actions. L spawns ammo at the mouse and J spawns seven
 * coins there. K calls the combo's Dong for each player. R prepares for a scene change, starts a
 * new game if the game is over, and reloads the level.
 */
using UnityEngine;

public class DebugControls : MonoBehaviour {

    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }


    private void Start() {
        
    }

    private void Update() {
        if (GameSettings.DEBUGGING) {
            if (Input.GetKeyDown(KeyCode.L)) {
                Vector2 pos = Uhh.MousePosition();
                Spawner.Ammo(pos, Uhh.RandomVector(10));
            }
            if (Input.GetKeyDown(KeyCode.J)) {
                Vector2 pos = Uhh.MousePosition();
                for (int i = 0; i < 7; i++) {
                    Spawner.Coin(pos, Uhh.RandomVector(10f));

                }
            }

            if (Input.GetKeyDown(KeyCode.K)) {
                for (int i = 0; i < God.IKKS.Count; i++)
                {
                    God.COMBO.Dong(God.IKKS[i].IKK);
                }
            }

            if (Input.GetKeyDown(KeyCode.R)) {
                // Scene-change preparation runs before any game reset or reload.
                God.PrepareForSceneChange();
                if (GameSettings.GAMEOVER) {
                    GameSettings.NewGame();
                }
                Uhh.ReloadLevel();
            }
        }
        
    }
}
