using UnityEngine;

/// <summary>
/// Rope or limb drawn by a LineRenderer from this object (START) to END. The middle bends sideways
/// by legbend and sags down by weight, both in world units; the points trail after their target
/// shape one JustUpdate at a time, so the noodle wobbles as its ends move.
/// </summary>
public class Noodle : MonoBehaviour {
    const int POINTS = 12;
    const float SMOOTHING = 0.3f;

    public float legbend;
    public float weight;

    LineRenderer ren;
    Vector2 end;
    Vector2[] points = new Vector2[POINTS];

    public LineRenderer REN { get { return ren; } }
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public Vector2 START { get { return transform.position; } set { transform.position = value; } }
    public Vector2 END { get { return end; } set { end = value; } }

    void Awake() {
        ren = GetComponent<LineRenderer>();
        if (ren == null) ren = gameObject.AddComponent<LineRenderer>();
        ren.useWorldSpace = true;
        ren.positionCount = POINTS;
        end = START;
        ResetLine();
    }

    public void SetColor(Color color) {
        ren.startColor = ren.endColor = color;
    }

    public void SetSortingOrder(int order) {
        ren.sortingOrder = order;
    }

    public void ResetLine() {
        for (int i = 0; i < POINTS; i++) points[i] = Target(i);
        Draw();
    }

    public void JustUpdate() {
        for (int i = 0; i < POINTS; i++) points[i] = Vector2.Lerp(points[i], Target(i), SMOOTHING);
        // The ends stay on START and END.
        points[0] = Target(0);
        points[POINTS - 1] = Target(POINTS - 1);
        Draw();
    }

    Vector2 Target(int i) {
        float t = i / (float)(POINTS - 1);
        Vector2 start = START;
        Vector2 dir = (end - start).normalized;
        Vector2 bend = new Vector2(-dir.y, dir.x) * legbend + Vector2.down * weight;
        // The bend is full in the middle and fades to nothing at the ends.
        return Vector2.Lerp(start, end, t) + bend * (4 * t * (1 - t));
    }

    void Draw() {
        for (int i = 0; i < POINTS; i++) ren.SetPosition(i, points[i]);
    }
}
