/*
 * Adds a fixed amount to the owner's ammoMod when this gear is picked up, and removes the same
 * amount when it is dropped.
 */
using UnityEngine;

public class AmmoHead : MonoBehaviour
{
    private IkkGear gear;
    /// <summary>
    /// Because the same value is added and then subtracted, changing it while the gear is held
    /// would leave ammoMod off after the drop.
    /// </summary>
    private float amount = 1;

    #region Get/Set

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    #endregion Get/Set

    private void Start()
    {
        gear = GetComponent<IkkGear>();

        gear.onDrop += OnDrop;
        gear.onPickup += OnPickup;
    }
    private void OnDrop()
    {
        gear.owner.ammoMod -= amount;
    }
    private void OnPickup()
    {
        gear.owner.ammoMod += amount;
    }
}
