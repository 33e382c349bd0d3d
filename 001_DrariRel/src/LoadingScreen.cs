/*
 * Marks the current level as a loading screen: Start tells CurrentLevel not to load settings or
 * allow pausing, and Update sets the no-pause flag again every frame so any change to it lasts at
 * most one frame.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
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
        CurrentLevel.DONT_LOAD_SETTINGS = true;
        CurrentLevel.DONT_ALLOW_PAUSE = true;
    }

    void Update()
    {
        CurrentLevel.DONT_ALLOW_PAUSE = true;
    }
}
