/*
 * Gives 2D accessors for the transform's world and local position and z-rotation. Start and Update
 * are empty, so the component adds no behaviour of its own.
 */
using UnityEngine;

public class FinalBossMouth : MonoBehaviour
{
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
        
    }

    void Update()
    {
        
    }
}
