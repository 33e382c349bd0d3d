using UnityEngine;

/// <summary>
/// Bobs up to 0.1 units around its start position and sways its rotation around the starting angle.
/// </summary>
public class WindowVisual : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }

    private DoubleSine dsine;
    private Vector2 startpos;
    private float startrot;

    // Start is called before the first frame update
    void Start()
    {
        dsine = new DoubleSine();
        startpos = POS;
        startrot = ROT;
    }

    // Update is called once per frame
    void Update()
    {
        dsine.Update(Time.deltaTime);
        POS = startpos + dsine.Dir() * 0.1f;
        ROT = startrot + Mathf.Sin(dsine.sine1);
    }
}
