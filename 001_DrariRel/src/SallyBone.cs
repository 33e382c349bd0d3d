/*
 * Rocks the sprite around the rotation it had at Start. With rotAmount 5, it swings between base-5
 * and base+5 degrees, and speed scales the time step fed to the sine.
 */
using UnityEngine;

public class SallyBone : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }

    private SpriteRenderer ren;
    private DoubleSine dsine;
    public float rotAmount = 5;
    public float speed = 0.5f;
    private float baseRotation;

    // Start is called before the first frame update
    void Start()
    {
        ren = GetComponent<SpriteRenderer>();
        dsine = new DoubleSine();
        baseRotation = ROT;
    }

    // Update is called once per frame
    void Update()
    {
        dsine.Update(Time.deltaTime * speed);
        ROT = baseRotation + Mathf.Sin(dsine.sine1) * rotAmount;
    }
}
