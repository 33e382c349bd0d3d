/*
 * Sways a Unity object around its starting local pose each frame, driving rotation and position
 * from a DoubleSine advanced by deltaTime times speed.
 */
using UnityEngine;

public class GrammoPart: MonoBehaviour
{
    public float speed = 1f;
    public float movement;
    public float rotation;
    
    DoubleSine dsine;
    Vector2 startpos;
    float startrot;

    // Props
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    /// <summary>
    /// Setting this rebuilds the rotation from Z alone, so any X or Y tilt is discarded.
    /// </summary>
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
    public Vector2 LOCPOS { get => transform.localPosition; set => transform.localPosition = value; }
    public float LOCROT { get => transform.localRotation.eulerAngles.z; set => transform.localRotation = Quaternion.Euler(0, 0, value); }
    
    void Start()
    {
        dsine = new DoubleSine();
        // The start pose is captured once, so each frame's offset replaces the last one instead of
        // accumulating.
        startpos = LOCPOS;
        startrot = LOCROT;
    }

    void Update()
    {
        dsine.Update(Time.deltaTime * speed);

        LOCROT = startrot + Mathf.Sin(dsine.sine1) * rotation;
        // With movement set to 1, the offset is 0.1 times Dir(0).
        LOCPOS = startpos + dsine.Dir(0) * movement * 0.1f;
    }
}
