/*
 * While the head is held, and CameraBrain.INST.doThings is true, the camera target is set each
 * frame to zoomLevel more than the level's zoom. Dropping the head puts the target back to the
 * level zoom.
 */
using UnityEngine;

public class SightHead : MonoBehaviour {

    public Vector2 POS {
        get => transform.position;
        set => transform.position = value;
    }
    public float ROT {
        get => transform.rotation.eulerAngles.z;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    private IkkGear gear;
    public float zoomLevel = 7f;

    void Start() {
        gear = GetComponent<IkkGear>();
        gear.onDrop += OnDrop;
    }

    void Update() {
        if(gear.HAS_OWNER && CameraBrain.INST.doThings) {
            // For example, a level zoom of 10 gives an ortho target of 17.
            CameraBrain.SetOrthoTarget(CurrentLevel.ZOOMLEVEL + zoomLevel);
        }
    }

    private void OnDrop() {
        CameraBrain.SetOrthoTarget(CurrentLevel.ZOOMLEVEL);
    }

   
}
