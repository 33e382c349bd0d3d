/*
 * Draws a Noodle line between two MapNodes and moves its ends to their positions every frame. The
 * closer the nodes, the heavier the line. SetupConnection must run after Awake has fetched the
 * Noodle; until it does, Update does nothing.
 */
using UnityEngine;

public class MapConnection : MonoBehaviour {

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    public MapNode start;
    public MapNode end;
    
    private Noodle noodle;
    private float sine;
    private float legbend;

    private void Awake() {
        noodle = GetComponent<Noodle>();
        sine = Uhh.RandomSine();
        noodle.weight = 0f;
        noodle.legbend = 0f;
    }

    private void Update() {
        if (start == null || end == null) {
            return;
        }
        noodle.START = start.POS;
        noodle.END = end.POS;

        sine += Time.deltaTime;

        float dis = (noodle.END - noodle.START).magnitude;
        // Weight is 5 minus the distance, floored at 0; distance 2 gives 3, and 5 or more gives 0.
        noodle.weight = Mathf.Clamp(5 - dis, 0, 100);

        noodle.JustUpdate();
    }

    public void SetupConnection(MapNode start, MapNode end) {
        this.start = start; this.end = end;
        noodle.POS = start.POS;
        noodle.END = end.POS;
        noodle.ResetLine();
    }



}
