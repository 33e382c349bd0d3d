/*
 * Draws a Noodle line from this body's position to the connection transform. The start point is
 * fixed at Start, while the end point and the renderer's color are refreshed every frame.
 */
using UnityEngine;

public class DudeBody : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }

    public Transform connection;
    private SpriteRenderer ren;
    private Noodle noodle;

    // Start is called before the first frame update
    private void Start()
    {
        ren = GetComponent<SpriteRenderer>();
        noodle = GetComponent<Noodle>();
        // Both endpoints are set before ResetLine, so the line starts out spanning them.
        noodle.START = POS;
        noodle.END = connection.position;
        noodle.ResetLine();
    }

    // Update is called once per frame
    private void Update()
    {
        noodle.END = connection.position;
        noodle.SetColor(ren.color);
        noodle.JustUpdate();
    }
}
