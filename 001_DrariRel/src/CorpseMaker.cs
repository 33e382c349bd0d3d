/*
 * Exposes its object's position as a 2D vector and its rotation as a z angle in degrees.
 */
using UnityEngine;

public class CorpseMaker : MonoBehaviour {

    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }

    void Start() {
    }

    void OnDeath() {
    }
}
