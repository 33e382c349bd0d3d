/*
 * Head gear that sets the owner's gravityMod flag on pickup. On drop it clears the flag and resets
 * the owner's gravity to straight down.
 */
using UnityEngine;

public class GravityHead : MonoBehaviour
{
    IkkGear gear;

    #region Get/Set

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
    public Vector2 LOCPOS { get => transform.localPosition; set => transform.localPosition = value; }
    public float LOCROT { get => transform.localRotation.eulerAngles.z; set => transform.localRotation = Quaternion.Euler(0, 0, value); }

    #endregion Get/Set

    private void Start()
    {
        gear = GetComponent<IkkGear>();

        gear.onDrop += OnDrop;
        gear.onPickup += OnPickup;
    }
    private void Update()
    {
    }
    private void OnPickup()
    {
        gear.owner.gravityMod = true;
    }
    private void OnDrop()
    {
        gear.owner.gravityMod = false;
        // Gravity becomes Vector2.down whatever direction it had while the gear was worn.
        gear.owner.resolver.gravity = Vector2.down;
    }
}
