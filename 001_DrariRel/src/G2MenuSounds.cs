/*
 * Plays UI sounds for a menu and the submenus found under its parent: enter and back sounds on
 * show and hide, a move sound on selection changes, and a select sound on clicks. Any show or hide
 * sets suppressClick, so the next click is silent unless the item has its own sound.
 */
using UnityEngine;

public class G2MenuSounds : MonoBehaviour {

    bool suppressClick;

    void Start() {
        var mainBrain = GetComponent<DittoMenuBrain>();
        mainBrain.onShow += OnEnter;
        mainBrain.onHide += OnExit;

        // This finds only active components, and it includes the main brain, which gets click and
        // move sounds but keeps its own show and hide handlers.
        var submenus = transform.parent.GetComponentsInChildren<DittoMenuBrain>();
        foreach (var sub in submenus) {
            if (sub != mainBrain) {
                sub.onShow += OnEnter;
                sub.onHide += OnBack;
            }
            sub.onClick += OnSelect;
            sub.onMoveSelection += OnMoveSelection;
        }
    }

    void OnEnter() {
        SFXBrain.Play("ui/pauseEnter", this, "", 0, "", 0);
        suppressClick = true;
    }

    void OnBack() {
        SFXBrain.Play("ui/pauseBack", this, "", 0, "", 0);
        suppressClick = true;
    }

    void OnExit() {
        suppressClick = true;
    }

    void OnSelect(DittoMenuItem item) {
        // A custom click sound always plays and clears the suppress flag.
        if (!string.IsNullOrEmpty(item.customClickSound)) {
            SFXBrain.Play(item.customClickSound, this, "", 0, "", 0);
            suppressClick = false;
        }
        else if (suppressClick) {
            suppressClick = false; // Don't play click SFX, only clear flag
        }
        else {
            SFXBrain.Play("ui/pauseSelect", this, "", 0, "", 0);
        }
    }

    void OnMoveSelection() {
        SFXBrain.Play("ui/pauseMove", this, "", 0, "", 0);
    }
}
