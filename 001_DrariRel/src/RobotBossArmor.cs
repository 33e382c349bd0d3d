/*
 * Only gives position and rotation accessors for an armour piece; Start and Update are empty.
 */
using UnityEngine;

public class RobotBossArmor : MonoBehaviour
{
    public Vector2 POS
    {
        set { transform.position = value; }
        get { return transform.position; }
    }
    public float ROT
    {
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
        get { return transform.rotation.eulerAngles.z; }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
