/*
 * Holds only the shared accessors that read and write the transform's world position and z-angle.
 * Its Start and Update bodies are empty.
 */
using UnityEngine;

public class LogoParticleHandler : MonoBehaviour
{
    #region STANDARD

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

    #endregion

    void Start ()
    {
    }

    void Update ()
    {
        
    }
}
