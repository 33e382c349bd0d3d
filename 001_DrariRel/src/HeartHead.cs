/*
 * Holds its IkkGear and subscribes pickup and drop handlers. Those handlers, and Update, have
 * empty bodies, so picking this head up changes nothing through this component.
 */
using UnityEngine;

public class HeartHead : MonoBehaviour {
    
    private IkkGear gear;

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }
    /// <summary>
    /// Local position and z rotation are relative to the parent transform; the setter replaces the
    /// whole local rotation with a pure z rotation.
    /// </summary>
    public Vector2 LOCPOS {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }
    public float LOCROT {
        get => transform.localRotation.eulerAngles.z;
        set => transform.localRotation = Quaternion.Euler(0, 0, value);
    }

    void Start() {
        gear = GetComponent<IkkGear>();
        gear.onDrop += OnDrop;
        gear.onPickup += OnPickup;
    }
    
    void Update() {

    }

    private void OnPickup() {

    }
    private void OnDrop() {
    }

}
