/*
 * Maps God.COMBO.exp onto the child ComboExpPoint markers, collected once in Start. The first exp
 * markers are active and the rest inactive. When the combo level rises, every marker gets a
 * LevelUp pop.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIComboExp : MonoBehaviour {
    List<ComboExpPoint> points = new List<ComboExpPoint>();
    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    void Start() {
        foreach(ComboExpPoint c in GetComponentsInChildren<ComboExpPoint>()) {
            points.Add(c);
        }
    }

	int lvl;
    void Update() {
        int exp = God.COMBO.exp;
        for(int i = 0; i < points.Count; i++) {
			// With exp 2 and three markers, markers 0 and 1 are active and marker 2 is inactive.
			if(exp > i) {
				points[i].UpdateActive();
			} else {
				points[i].UpdateInactive();
			}
        }
		// Only a rise in level pops the markers.
		if(lvl < God.COMBO.level) {
			LevelUp();
		}
		lvl = God.COMBO.level;
    }
    public void LevelUp() {
        for(int i = 0; i < points.Count; i++) {
            points[i].LevelUp();
        }
    }
}
