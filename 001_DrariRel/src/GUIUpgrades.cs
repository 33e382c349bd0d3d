/*
 * Draws a row of upgrade slots on a player's HUD panel, one sprite per slot, and refills them each
 * frame from the backpack gear's upgrade list. Start finds the parent GonnerGUI and subscribes to
 * the player's upgrade event. That handler only raises a flag. Update later consumes the flag on
 * the slot of the newest upgrade, playing a particle burst and a scale-and-tilt pop there. Each
 * slot wobbles with its own DoubleSine, so dsines must stay index-aligned with sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIUpgrades : MonoBehaviour
{
    public List<SpriteRenderer> sprites = new List<SpriteRenderer>();
    /// <summary>
    /// Filled in Start with one entry per sprite, so sprites added after Start have no matching
    /// entry when Update indexes this list.
    /// </summary>
    private List<DoubleSine> dsines = new List<DoubleSine>();
    public float displayAreaWidth = 8;
    public Sprite emptySprite;

    private GonnerGUI gui;

    public Vector2 POS {
        get {return transform.position;}
        set {transform.position = value;}
    }
    public float ROT {
        get {return transform.rotation.eulerAngles.z;}
        set {transform.rotation = Quaternion.Euler(0, 0, value);}
    }

    void Start()
    {
        gui = GetComponentInParent<GonnerGUI>();

        foreach (var item in sprites)
        {
            dsines.Add(new DoubleSine());
        }
        
        // Needs the parent panel to already have its player assigned when Start runs.
        gui.ikk.onGetUpgrade += OnGetUpgrade;
    }

    /// <summary>
    /// Several upgrade events in the same frame produce only one pop, because this flag is a single
    /// bool cleared when the pop plays.
    /// </summary>
    bool shouldBloop;
    private void OnGetUpgrade()
    {
        shouldBloop = true;
    }

    void Update()
    {
        if (gui == null)
        {
            Destroy(gameObject);
            return;
        }
        // Without a backpack every slot turns transparent and its motion is not advanced that
        // frame.
        if (gui.ikk == null || gui.ikk.HasGear(IkkGear.GearType.backpack) == false)
        {
            for (int i=0;i<sprites.Count;i++)
            {
                sprites[i].color = Color.clear;
            }
            return;
        }
        Backpack backpack = gui.ikk.GetGear(IkkGear.GearType.backpack).GetComponent<Backpack>();
        for (int i=0;i<sprites.Count;i++)
        {
            dsines[i].Update(Time.deltaTime * 0.2551f);

            // Slots are spread evenly. For example, with 4 sprites and a width of 8, slot i sits
            // at x = i/4*8, which gives 0, 2, 4 and 6, so the last slot stops one step short of
            // the full width.
            float fan = (float)i / sprites.Count;
            sprites[i].transform.localPosition = new Vector2(fan * displayAreaWidth, 0) + dsines[i].Dir(0) * 0.1f;
            sprites[i].transform.localScale = Vector2.Lerp(sprites[i].transform.localScale, Vector2.one * 0.7f, 0.25f);
            sprites[i].transform.rotation = Quaternion.Lerp(sprites[i].transform.rotation, Uhh.Rotation(Mathf.Sin(dsines[i].sine1) * 3), 0.2f);

            // Filled slots also hand their sprite back to the upgrade through gui_icon.
            if (backpack.UPGRADES.Count > i)
            {
                sprites[i].sprite = backpack.UPGRADES[i].REN.sprite;
                sprites[i].color = ColorScheme.UPGRADE;
                backpack.UPGRADES[i].gui_icon = sprites[i];
                // The pop goes to the index given by the count of backpack.upgrades minus one. If
                // that index has no slot, the flag stays raised.
                if (shouldBloop && i == backpack.upgrades.Count-1)
                {
                    ParticleBrain.Bloop(sprites[i].transform, sprites[i].transform.position, Vector2.down+Vector2.right*0.5f, sprites[i].color);
                    sprites[i].transform.localScale += Vector3.one * 0.5f;
                    float rot = sprites[i].transform.rotation.eulerAngles.z;
                    rot += Random.Range(10f,20f);
                    sprites[i].transform.rotation = Uhh.Rotation(rot);
                    shouldBloop = false;
                }
            }
            else
            {
                sprites[i].sprite = emptySprite;
                sprites[i].color = ColorScheme.TEXTBG;
            }
        }
    }
}
