/*
 * Fades a screen overlay in after the final boss dies, then loads the next level. While the boss
 * lives, alpha stays at 0. Once DEAD, alpha rises by 0.1 per second and the music volume falls as
 * 1 − alpha. When alpha reaches 1 the scene changes, and only once. Each dead frame also checks
 * the no-head, no-backpack and no-gun achievements.
 */
using UnityEngine;

public class FinalBossDeath : MonoBehaviour
{
    public Sprite square;

    FinalBoss finalboss;
    SpriteRenderer ren;

    float alpha = 0;

    bool loadedNextLevel;

    void Start()
    {
        finalboss = FindObjectOfType<FinalBoss>();
        ren = GetComponent<SpriteRenderer>();
        ren.sprite = square;
        ren.color = ColorScheme.TRANSITION;

        ren.sortingLayerName = "DEATH BOSS FINAL OUTRO OVERLAY 666 HAIL SATAN GO RAGING INTO THAT QUIET LIGHT OH YOU FRAGILE CHILD OF DARKNESS";
        ren.sortingOrder = 8888;
        ren.sortingLayerID = SortingLayer.NameToID("UI");
        SetAlpha(0);
    }

    void Update()
    {
        if (loadedNextLevel)
            return;

        SetAlpha(alpha);
        if (finalboss.DEAD)
        {
            LookIfNoHead();
            LookIfNoBackpack();
            LookIfNoGun();

            GameSettings.BOSS_EYES_FOLLOWING = 0;

            GameSettings.FINALBOSS_OVERLAY = true;
            alpha += Time.deltaTime * 0.1f;
            if (alpha >= 1)
            {
                GameSettings.FINALBOSS_OVERLAY = false;

                // Set before the load so the guard at the top of Update stops any second load.
                loadedNextLevel = true;
                God.PrepareForSceneChange();
                GameSettings.LoadLevel("endclimb");
            }
        }
    }

    void SetAlpha(float newAlpha)
    {
        // Clamping and then storing back into alpha keeps the field within 0..1 between frames.
        newAlpha = Mathf.Clamp01(newAlpha);
        Color color = ren.color;
        color.a = newAlpha;
        ren.color = color;
        alpha = newAlpha;

        MusicBrain.SetVolumeMod(1 - newAlpha);
    }

    void LookIfNoHead()
    {
        for (int i = 0; i < God.IKKS.Count; i++)
            if (God.IKKS[i].IKK.STATS._headsPickedUp > 0) return;

        Achievements.Unlock("beatGameNoHead");
    }

    void LookIfNoGun()
    {
        for (int i = 0; i < God.IKKS.Count; i++)
            if (God.IKKS[i].IKK.STATS._gunsPickedUp > 0) return;

        Achievements.Unlock("beatGameNoGun");
    }

    void LookIfNoBackpack()
    {
        for (int i = 0; i < God.IKKS.Count; i++)
            if (God.IKKS[i].IKK.STATS._backpacksPickedUp > 0) return;

        Achievements.Unlock("beatGameNoBackpack");
    }
}
