/*
 * Jitters a letter around its starting local pose, rolling a new random offset and angle at random
 * intervals measured in unscaled time, so it keeps shaking when time scale is zero.
 */
using UnityEngine;

public class LogoLetter : MonoBehaviour
{
  public Vector2 movement = Vector2.zero;
  public float rotation = 0f;
  public float timeMin = 0.025f;
  public float timeRange = 0.1f;

  private Vector2 startpos;
  private float shakeTimer;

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
    // The rest pose is captured once, and every shake is applied relative to it, so offsets never
    // pile up.
    startpos = POS;
  }

    // Update is called once per frame
    void Update()
  {
        shakeTimer -= Time.unscaledDeltaTime;
    if (shakeTimer < 0)
    {
      // timeRange is the upper bound, not a width: the defaults give 0.025 to 0.1 seconds between
      // shakes.
      shakeTimer = Random.Range(timeMin, timeRange); // 0.025f, 0.1f

      Vector2 shakenmovement = new Vector2(Random.Range(-1f, 1f) * movement.x, Random.Range(-1f, 1f) * movement.y);
      POS = startpos + shakenmovement;
      ROT = Random.Range(-1f, 1f) * rotation;
    }
  }
}
