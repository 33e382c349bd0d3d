/*
 * Removes a boss tooth once the fight ends: Start finds the FinalBoss among its parents, and
 * Update destroys this object on the first frame DEAD is true.
 */
using UnityEngine;

public class FinalBossTooth : MonoBehaviour
{
    FinalBoss boss;
    Hitbox hitbox;

    #region PROPERTIES
    public Vector2 POS
    {
        get => transform.position;
        set => transform.position = value;
    }

    public float ROT
    {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    public Vector2 LOCPOS
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }

    public float LOCROT
    {
        get => transform.localRotation.eulerAngles.z;
        set => transform.localRotation = Quaternion.Euler(0, 0, value);
    }
    #endregion

    void Start()
    {
        boss = GetComponentInParent<FinalBoss>();
        hitbox = GetComponent<Hitbox>();
    }

    void Update()
    {
        if (boss.DEAD) Destroy(gameObject);
    }
}
