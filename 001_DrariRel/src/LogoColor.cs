/*
 * Eases a sprite's colour toward the ColorScheme colour picked by the color field; the custom
 * choice leaves it alone. POS and ROT wrap the world transform and rotate about z only.
 */
using UnityEngine;

public class LogoColor : MonoBehaviour {
  public enum ColorType { bullet, enemyBullet, snake, custom };
  public ColorType color = ColorType.custom;

  private SpriteRenderer ren;

    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }

    // Use this for initialization
    void Start() {
    // Cached once and read every frame in Update, so any non-custom color needs a SpriteRenderer
    // on this object.
    ren = GetComponent<SpriteRenderer>();
  }

  // Update is called once per frame
  void Update() {
    if (color != ColorType.custom) {
      // Each frame closes a tenth of the remaining gap, counted per frame rather than per second:
      // a channel going from 0 to 1 reads 0.1, 0.19, 0.271 and so on.
      if (color == ColorType.bullet) ren.color = Color.Lerp(ren.color, ColorScheme.BULLET, 0.1f);
      if (color == ColorType.enemyBullet) ren.color = Color.Lerp(ren.color, ColorScheme.ENEMYBULLET, 0.1f);
      if (color == ColorType.snake) ren.color = Color.Lerp(ren.color, ColorScheme.SNAKE, 0.1f);
    }
  }
}
