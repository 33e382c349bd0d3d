/*
 * Lets input move and zoom the camera and show or hide a particle container: directional input
 * pans the camera, Q and E step the zoom target, and F and G hide or show the particles.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using I2.Loc;

public class LogoPlayScreen : MonoBehaviour
{
    public GameObject particleContainer;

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
		
	}
	
	// Update is called once per frame
	void Update () {
        Vector2 input = Uhh.InputDirection();
        // Pans at 10 world units per second along the input direction, independent of frame rate.
        CameraBrain.POS += input * 10f * Time.deltaTime;
        float z = 0f;
        if (Input.GetKeyDown(KeyCode.Q)) {
            z += 1f;
        }
        if (Input.GetKeyDown(KeyCode.E)) {
            z -= 1f;
        }
        // Each Q press adds 1 and each E press subtracts 1; pressing both in one frame cancels
        // out.
        CameraBrain.SetOrthoTarget(CameraBrain.GetOrthoTarget() + z);
        if (Input.GetKeyDown(KeyCode.F))
        {
            particleContainer.gameObject.SetActive(false);
        }
        if (Input.GetKeyDown(KeyCode.G)) {
            particleContainer.gameObject.SetActive(true);
        }
	}
}
