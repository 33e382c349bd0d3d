using UnityEngine;

public class SFXTesting : MonoBehaviour
{
  public string sfxname = "sfx/player/jump";

  public Vector2 POS
  {
    get { return transform.position; }
    set { transform.position = value; }
  }

  // Start is called before the first frame update
  void Start()
  {
    // Kept first among its siblings.
    transform.SetSiblingIndex(0);
  }

  // Update is called once per frame
  void Update()
  {
    if (Input.GetKeyDown(KeyCode.U))
    {
      transform.SetSiblingIndex(0);

      // Plays the sound from the camera position.
      POS = CameraBrain.POS;
      SFXBrain.Play(sfxname, this);
    }
  }
}
