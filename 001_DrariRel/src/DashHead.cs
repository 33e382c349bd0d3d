/*
 * Head gear that sets the owner's dash count to 3 on pickup and to 1 on drop, through events on
 * the Head's gear.
 */
using UnityEngine;

public class DashHead : MonoBehaviour
{
    private Head head;

    #region Get/Set

    public Vector2 POS { get => transform.position; set => transform.position = value; }
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    #endregion Get/Set

    // Start is called before the first frame update
    private void Start()
    {
        head = GetComponent<Head>();

        head.GEAR.onPickup += Pickup;
        head.GEAR.onDrop += Drop;
    }
    private void Pickup()
    {
        // The count is assigned, not added, so any earlier count is lost on drop.
        head.GEAR.owner.dashes = 3;
    }
    private void Drop()
    {
        head.GEAR.owner.dashes = 1;
    }
}
