/*
 * Exposes the ribbon's world position and z rotation as POS and ROT for other code to set; its own
 * Start and Update do nothing.
 */
using UnityEngine;

public class GrannyRibbon : MonoBehaviour
{
    public Vector2 POS
    {
        get
        {
            return this.transform.position;
        }
        set
        {
            this.transform.position = value;
        }
    }
    public float ROT
    {
        get
        {
            return this.transform.rotation.eulerAngles.z;
        }
        set
        {
            this.transform.rotation = Quaternion.Euler(0f, 0f, value);
        }
    }
    void Start()
    {
    }
    void Update()
    {
    }
}
