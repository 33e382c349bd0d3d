using UnityEngine;

/// <summary>
/// Attached behaviour with empty Start and Update; it only carries the shared position and rotation
/// accessors.
/// </summary>
public class DeathDoorBG : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
