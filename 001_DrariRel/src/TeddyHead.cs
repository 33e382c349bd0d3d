/*
 * While held, the teddy head sets the owner's teddyMod and grants two extra air jumps; dropping it
 * undoes both.
 */
using UnityEngine;

public class TeddyHead : MonoBehaviour {
    private IkkGear gear;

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
        gear.owner.teddyMod = true;
        // Added rather than set, so it stacks with other air-jump sources; OnDrop subtracts the
        // same 2.
        gear.owner.airJumps += 2;
    }
    private void OnDrop() {
        gear.owner.teddyMod = false;
        gear.owner.airJumps -= 2;
    }


}
