/*
 * Drifts a logo piece on a path built from a cosine and a sine of different frequencies around its
 * start position, and sways its rotation. Unscaled time drives it, so it keeps moving whatever the
 * time scale.
 */
using UnityEngine;

public class LogoPart : MonoBehaviour
{
  public float sineSpeed = 1f;
  public float moveForce = 1f;
  public float rotForce = 3f;

  private float sine;
  private float sine2;
  private Vector2 startpos;

  public Vector2 POS
  {
    get { return transform.localPosition; }
    set { transform.localPosition = value; }
  }

  public float ROT
  {
    get { return transform.localRotation.eulerAngles.z; }
    set { transform.localRotation = Quaternion.Euler(0, 0, value); }
  }

    // Use this for initialization
    void Start()
  {
    sine = Uhh.RandomSine();
    sine2 = Uhh.RandomSine();
    startpos = POS;
  }

    // Update is called once per frame
    void Update()
  {
    float dt = Time.unscaledDeltaTime;
    sine2 += dt;
    // sine2 scales the phase speed between 0.5 and 1.5 times sineSpeed, so the drift keeps
    // speeding up and slowing down.
    sine += dt * sineSpeed * (1f + Mathf.Sin(sine2) * 0.5f);

    Vector2 v = new Vector2(Mathf.Cos(sine * 0.9144f), Mathf.Sin(sine * 1.1515f)) * moveForce;
    POS = startpos + v;
    ROT = Mathf.Cos(sine * 0.84124f) * rotForce;
  }
}
