/*
 * Shows a closing screen that destroys objects left in God.IKKS on start and returns to the main
 * menu when any of player slots 0 to 4 presses select.
 */
using UnityEngine;

public class ThankYouScreen : MonoBehaviour
{
    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
    }

    // Use this for initialization
    void Start () {
        if (God.IKKS != null) {
            for (int i = 0; i < God.IKKS.Count; i++) {
                Destroy(God.IKKS[i].gameObject);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	    for (int i = 0; i < 5; i++) {
            if (God.ButtonOnDown(i, "select")) {
                GameSettings.GoToMainMenu();
                // Returning stops later slots from triggering the menu load again in the same
                // frame.
                return;
            }
        }
	}
}
