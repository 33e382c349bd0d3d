/*
 * Exposes the transform's world and local position and z rotation in degrees as 2D values. Start
 * and Update are empty, so it does nothing on its own.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class KeyGhostSpawner : MonoBehaviour
{
    public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
    public float ROT { get { return transform.rotation.eulerAngles.z;} set { transform.rotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    public Vector2 LOCPOS { get { return transform.localPosition; } set { transform.localPosition = value; } }
    public float LOCROT { get { return transform.localRotation.eulerAngles.z;} set { transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value)); } }
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
