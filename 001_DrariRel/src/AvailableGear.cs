/*
 * Exposes the GameObject's transform as 2D shorthand: world and local position as Vector2 and the
 * z rotation in degrees. Its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvailableGear : MonoBehaviour
{
    public Vector2 POS { get => transform.position; set => transform.position = value; }
    /// <summary>
    /// The getter returns Unity's z Euler angle, which lies in 0 to 360. The setter writes a pure z
    /// rotation, so any x or y tilt is lost.
    /// </summary>
    public float ROT { get => transform.rotation.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

    public Vector2 LOCPOS { get => transform.localPosition; set => transform.localPosition = value; }
    public float LOCROT { get => transform.localRotation.eulerAngles.z; set => transform.localRotation = Quaternion.Euler(0, 0, value); }



    private void Start()
    {
    }

    private void Update()
    {
    }
}
