/*
 * Head gear that acts only through its gear's pickup and drop events, changing the owner's
 * resolver. Update does nothing, and sign is only cleared on pickup.
 */
using UnityEngine;

public class FlyingHead : MonoBehaviour
{
    private IkkGear gear;
    private int sign;


    #region Get/Set

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    #endregion Get/Set

    private void Start()
    {
        // Handlers are attached in Start, so a pickup fired before Start is not seen.
        gear = GetComponent<IkkGear>();

        gear.onPickup += OnPickup;
        gear.onDrop += OnDrop;
    }
    private void Update()
    {
    }
    private void OnPickup()
    {
        // Pickup makes the owner weightless; dropping sets its weight to 55, which ends that.
        gear.owner.resolver.WEIGHTLESS = true;
        sign = 0;
    }
    private void OnDrop()
    {
        gear.owner.resolver.weight = 55;
    }
}
