/*
 * Makes a sign sway by stretching its height and rocking its z rotation from two sine values.
 */
using UnityEngine;

public class SwingingSign : MonoBehaviour
{
    #region vars

    public float scale = 0.2f;
    public float spd = 3;
    public float rot = 3;

    DoubleSine dsine;

    #endregion vars

    #region posrot

    public Vector2 POS
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public float ROT
    {
        get
        {
            return transform.rotation.eulerAngles.z;
        }
        set
        {
            transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }

    #endregion posrot

    // Start is called before the first frame update
    void Start()
    {
        dsine = new DoubleSine();
    }

    // Update is called once per frame
    void Update()
    {
        dsine.Update(Time.deltaTime * spd);

        // With a = |sin| in 0..1, height is 1 - scale + (1 + a)·0.5·scale; with scale 0.2 it
        // ranges from 0.9 to 1.0.
        transform.localScale = new Vector3(1, 1 - scale + (1 + Mathf.Abs(Mathf.Sin(dsine.sine1))) * 0.5f * scale, 1);

        // Sets world rotation to ±rot degrees (±3 by default), replacing any parent rotation.
        ROT = Mathf.Sin(dsine.sine2) * rot;
    }
}
