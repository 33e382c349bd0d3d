/*
 * While held, every jump by the owner flips the sign of their gravity. Dropping the head
 * unsubscribes FlipGrav and resets gravity to straight down.
 */
using UnityEngine;

public class VVVVVVHead : MonoBehaviour {

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    private IkkGear gear;
    
    void Start() {
        gear = GetComponent<IkkGear>();
        gear.onDrop += OnDrop;
        gear.onPickup += OnPickup;
    }

    void Update() {

    }

    private void OnDrop() {
        // Resetting rather than flipping keeps the owner from staying inverted after an odd number
        // of jumps.
        gear.owner.resolver.gravity = Vector2.down;
        gear.owner.onJump -= FlipGrav;
    }

    private void OnPickup() {
        gear.owner.onJump += FlipGrav;
    }

    private void FlipGrav() {
        gear.owner.resolver.gravity *= -1f;
        SFXBrain.Play("sfx/player/heads/13vvvvvvFlip", this);
    }

   
}
