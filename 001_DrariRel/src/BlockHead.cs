/*
 * Head gear that adds 0.2 to the owner's weight while worn. Each frame it lets the owner keep gear
 * when hurt only while the head's hp is above zero. Dropping it restores the weight and sets
 * dropGearOnHurt back to true.
 */
using UnityEngine;

public class BlockHead : MonoBehaviour
{
    private IkkGear gear;
    private Head head;

    #region Get/Set

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
    public Vector2 LOCPOS { get => transform.localPosition; set => transform.localPosition = value; }
    public float LOCROT { get => transform.localRotation.eulerAngles.z; set => transform.localRotation = Quaternion.Euler(0, 0, value); }

    #endregion Get/Set

    private void Start()
    {
        gear = GetComponent<IkkGear>();
        head = GetComponent<Head>();

        gear.onDrop += OnDrop;
        gear.onPickup += OnPickup;
    }
    private void Update()
    {
        if (gear.HAS_OWNER)
        {
            // For example, hp 2 gives false and hp 0 gives true.
            gear.owner.dropGearOnHurt = head.hp <= 0;
        }
    }
    private void OnPickup()
    {
        gear.owner.resolver.weight += 0.2f;
    }
    private void OnDrop()
    {
        gear.owner.dropGearOnHurt= true;
        gear.owner.resolver.weight -= 0.2f;
    }
}
