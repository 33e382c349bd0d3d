/*
 * Animates a mask piece around the local pose captured in Start. Each frame, a DoubleSine
 * direction offsets its position by floatiness, a sine tilts it by up to rotatiness degrees, and
 * the same direction stretches its scale per axis by scaliness.
 */
using UnityEngine;

public class DeathMaskPart : MonoBehaviour
{
    public Vector2 scaliness;
    public float floatiness = 0.1f;
    public float rotatiness = 5;
    private Vector2 startpos;
    private float startrot;
    private Vector2 startscale;
    private DoubleSine dsine;

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public Vector2 LOCPOS { get => transform.localPosition; set => transform.localPosition = value; }
    public Vector2 LOCSCA { get => transform.localScale; set => transform.localScale = value; }
    /// <summary>
    /// Unlike the other ROT properties, this one reads and writes local rotation.
    /// </summary>
    public float ROT { get => transform.localRotation.eulerAngles.z; set => transform.localRotation = Quaternion.Euler(0, 0, value); }

    private void Start()
    {
        dsine = new DoubleSine();
        startpos = LOCPOS;
        startrot = ROT;
        startscale = LOCSCA;
    }

    private void Update()
    {
        dsine.Update(Time.deltaTime);
        LOCPOS = startpos + dsine.Dir(0) * floatiness;
        ROT = startrot + Mathf.Sin(dsine.sine1) * rotatiness;
        // With scaliness (0.1, 0) and a direction x of 0.5, the width scales by 1.05 and the
        // height is unchanged.
        Vector2 stretch = Vector2.one + new Vector2(dsine.Dir(0).x * scaliness.x, dsine.Dir(0).y * scaliness.y);
        LOCSCA = new Vector2(startscale.x * stretch.x, startscale.y * stretch.y);
    }
}
