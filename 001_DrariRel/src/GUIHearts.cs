/*
 * Shows the HP of the head gear worn by the parent GonnerGUI's ikk as a row of swaying heart
 * sprites. It destroys itself if it has no GonnerGUI parent and hides every heart when there is no
 * ikk or head. Each frame it lays the hearts out, colours each by which HP tier its index falls
 * in, and puts a pulsing outline behind the last filled heart.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIHearts : MonoBehaviour {
    GonnerGUI gui;

    public List<SpriteRenderer> hearts = new List<SpriteRenderer>();
    public SpriteRenderer outline;

    List<DoubleSine> dsines = new List<DoubleSine>();

    public float displayAreaWidth = 8;

    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }
    void Start() {
        gui = GetComponentInParent<GonnerGUI>();
        // One DoubleSine per heart, so the hearts list must be filled in the inspector before
        // Start.
        foreach(SpriteRenderer h in hearts) {
            dsines.Add(new DoubleSine());
        }

    }
    void Update() {
        if(gui == null) {
            Destroy(gameObject);
            return;
        }
        if(gui.ikk == null || !gui.ikk.HasGear(IkkGear.GearType.head)) {
            for(int i = 0; i < hearts.Count; i++) {
                hearts[i].color = Color.clear;
            }
            outline.color = Color.clear;
            return;
        }
        Head head = gui.ikk.GetGear(IkkGear.GearType.head).GetComponent<Head>();
        // Cleared each frame and shown again only when a filled heart falls inside the list.
        outline.color = Color.clear;
        for(int i = 0; i < hearts.Count; i++) {
            dsines[i].Update(Time.deltaTime * 0.33F);
            // Hearts are spread as i/count of the width; 8 hearts over width 8 sit at x = 0 to 7.
            float progress = (float)i / hearts.Count;
            hearts[i].transform.localPosition = Vector2.right * progress * displayAreaWidth + dsines[i].Dir() * .1f;
            hearts[i].transform.rotation = Uhh.Rotation(Mathf.Sin(dsines[i].sine1) * 3);
            // A filled slot at or past MAX_HP uses the bullet colour. Between ACTUAL_MAX_HP and
            // MAX_HP it uses a heart/coin blend, and below both it is a plain heart. Empty slots
            // under MAX_HP are small TEXTBG marks, and the rest are clear.
            if(head.HP > i) {
                hearts[i].color = ColorScheme.HEART;
                if(i >= head.MAX_HP) {
                    hearts[i].color = ColorScheme.BULLET;
                } else if(i >= head.ACTUAL_MAX_HP) {
                    hearts[i].color = Color.Lerp(ColorScheme.HEART, ColorScheme.COIN, 0.5F);
                }
                hearts[i].transform.localScale = Vector2.one * 1.1f;
                // The last filled heart pulses, and the outline is drawn one sorting step behind
                // it.
                if(i == head.HP - 1) {
                    hearts[i].transform.localScale += Vector3.one * Mathf.Sin(dsines[i].sine1 * 8) * 0.1f;
                    outline.transform.position = hearts[i].transform.position;
                    outline.transform.localScale = hearts[i].transform.localScale + Vector3.one * 0.25f;
                    outline.transform.rotation = hearts[i].transform.rotation;
                    outline.color = Color.Lerp(hearts[i].color, gui.ikk.PlayerColor(), 0.5f);
                    outline.sortingOrder = hearts[i].sortingOrder - 1;
                }
            } else if(head.MAX_HP > i) {
                hearts[i].color = ColorScheme.TEXTBG;
                hearts[i].transform.localScale = Vector2.one * 0.3f;
            } else {
                hearts[i].color = Color.clear;
            }
        }
    }
}
