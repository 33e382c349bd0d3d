/*
 * Head gear that raises the owner's ghostmod by one on pickup and lowers it by one on drop,
 * treating ghostmod as a counter rather than a flag.
 */
using UnityEngine;

public class GhostHead : MonoBehaviour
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
        // Pickup and drop must pair up; a drop without an earlier pickup would push the count
        // below its starting value.
        gear.owner.ghostmod += 1;
    }
    private void OnDrop()
    {
        gear.owner.ghostmod -= 1;
    }
}
