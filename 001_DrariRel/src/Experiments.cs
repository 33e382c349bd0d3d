/*
 * Debug helpers for trying things out. ControlMesser starts an input-remapping session, and
 * Experiments sets up menu music and a friendly level, then maps keys to spawning upgrades at the
 * mouse position and to changing the camera zoom.
 */
using UnityEngine;
using Rewired;

public class ControlMesser : MonoBehaviour
{
    void Start ()
    {
        
    }

    void Update ()
    {
        // A fresh default context is built and passed to InputMapper.Default.Start on every frame,
        // so the start call repeats for as long as this component is enabled.
        InputMapper.Context context = new InputMapper.Context();
        InputMapper.Default.Start(context);
    }
}

public class Experiments : MonoBehaviour
{
    BulletShooter explosion;
    Agent faux;

    #region STANDARD

    public Vector2 POS
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public float ROT
    {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }

    #endregion

    void Start ()
    {
        faux = gameObject.AddComponent<Agent>();
        explosion = GetComponent<BulletShooter>();
        MusicBrain.Play("menu");
        CurrentLevel.SetFriendly();
    }

    void Update ()
    {
        Vector2 mousepos = Uhh.MousePosition();

        // GetKeyDown fires once per press. The Alpha1 and Alpha2 checks below use GetKey, so they
        // re-send their camera target on every frame the key is held.
        if(Input.GetKeyDown(KeyCode.H))
        {
            Spawner.RandomUpgradeAll(mousepos, Vector2.up);
        }
        if(Input.GetKey(KeyCode.Alpha1))
        {
            CameraBrain.SetOrthoTarget(15);
        }
        if(Input.GetKey(KeyCode.Alpha2))
        {
            CameraBrain.SetOrthoTarget(25);
        }
    }
}
