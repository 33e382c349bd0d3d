using UnityEngine;

/// <summary>
/// HUD bar: a fill over the background, running along the bar's x axis from its left end, as long
/// as value (0 to 1) of the background's width.
/// </summary>
public class ProgressBar : MonoBehaviour {
    public float value = 1;
    public SpriteRenderer background;
    public bool hide;

    SpriteRenderer fill;
    float rotation;
    float shakeTimer;

    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z; } }
    public Vector2 SIZE { get { return background.size; } set { background.size = value; } }
    public Color COLOR { get { return fill.color; } set { fill.color = value; } }

    void Awake() {
        if (background == null) {
            background = new GameObject("background").AddComponent<SpriteRenderer>();
            background.transform.SetParent(transform, false);
        }
        fill = new GameObject("fill").AddComponent<SpriteRenderer>();
        fill.transform.SetParent(background.transform, false);
        rotation = transform.localRotation.eulerAngles.z;
    }

    public void SetRotation(float angle) {
        rotation = angle;
    }

    public void Shake() {
        shakeTimer = 0.5f;
    }

    void LateUpdate() {
        float shake = 0;
        if (shakeTimer > 0) {
            shakeTimer -= Time.deltaTime;
            // The jolt fades as the timer runs out: up to 20 degrees at the start.
            shake = Random.Range(-1f, 1f) * 40 * Mathf.Max(shakeTimer, 0);
        }
        transform.localRotation = Quaternion.Euler(0, 0, rotation + shake);

        Vector2 size = SIZE;
        float length = size.x * Mathf.Clamp01(value);
        fill.size = new Vector2(length, size.y);
        fill.transform.localPosition = new Vector2((length - size.x) * 0.5f, 0);
        fill.sortingLayerID = background.sortingLayerID;
        fill.sortingOrder = background.sortingOrder + 1;
        background.enabled = fill.enabled = !hide;
    }
}
