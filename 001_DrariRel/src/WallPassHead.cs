/*
 * Offers world and local position and z-rotation accessors only; Start and Update have empty
 * bodies.
 */
using UnityEngine;

public class WallPassHead : MonoBehaviour {

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }
    public Vector2 LOCPOS {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }
    /// <summary>
    /// The getter returns Unity's 0–360 local z angle; the setter replaces the local rotation with
    /// a pure z rotation.
    /// </summary>
    public float LOCROT {
        get => transform.localRotation.eulerAngles.z;
        set => transform.localRotation = Quaternion.Euler(0, 0, value);
    }


    void Start() {
        
    }

    void Update() {

    }


}
