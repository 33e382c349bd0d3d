/*
 * Scrolls a list of lines through a fixed pool of 16 on-screen texts, highlights the selected
 * line, and loads the next level 2.5 seconds after the selection passes the end. Update steps the
 * selection from the vertical input of the first five players, repeating faster while the stick is
 * held. Once players have been idle for autoScrollSleepTime, it also advances automatically every
 * autoScrollDelay seconds. UpdateIndex moves the selection and the window offset. UpdateTexts lays
 * out the window, colouring each line by its prefix and by whether it follows a blank. Stepping
 * onto a blank line triggers one extra step.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

public class TextListDisplay : MonoBehaviour {

    public Vector2 POS {
        get { return transform.position; }
        set { transform.position = value; }
    }
    public float ROT {
        get { return transform.rotation.eulerAngles.z; }
        set { transform.rotation = Quaternion.Euler(0, 0, value); }
    }

    public Vector2 LOCPOS {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
    public float LOCROT {
        get { return transform.localRotation.eulerAngles.z; }
        set { transform.localRotation = Quaternion.Euler(0, 0, value); }
    }

    public bool autoScroll = true;
    public float autoScrollSleepTime = 5; //time between scroll inputs before starting to automatically scroll
    public float autoScrollDelay = .666f; //time between scroll inputs when automatically scrolling

    public List<string> lines = new List<string>();
    /// <summary>
    /// Number of text objects created in Start; the window never shows more lines than this.
    /// </summary>
    int poolSize = 16;

    List<SkrivaObject> texts = new List<SkrivaObject>();
    /// <summary>
    /// Set once the selection passes the last line and never cleared by this class.
    /// </summary>
    bool doneScrolling;

    float movement = .1f;
    float movementSpeed = 1f;
    float rotation = 2;

    SkrivaObject textShadow;

    DoubleSine dsine;

    public bool DONE_SCROLLING {
        get{
            return doneScrolling;
        }
    }

    void Start() {

        dsine = new DoubleSine();

        textShadow = Skriva.CreateText();
        textShadow.SetAlignment(TextAlignmentOptions.Center);

        for (int i = 0; i < poolSize; i++) {
            SkrivaObject text = Skriva.CreateText();
            text.SetAlignment(TextAlignmentOptions.Center);
            text.useScaling = false;

            texts.Add(text);
        }

        // Ensures the list has at least one line, so lines[selected] is a valid index.
        if (lines.Count == 0) {
            lines.Add("no lines added to text list display!");
        }

        scrollDelay = autoScrollSleepTime;

        MusicBrain.Play("party_ZONE");
        MusicBrain.SetParameter("inPartyZone", 1);
    }

    public int selected;
    int lineOffsetIndex;

    float displayYOffset;

    float shake = 0;
    float skipInputDelay;
    int skipInputs;
    float scrollDelay;

    void Update() {
        dsine.Update(Time.deltaTime);

        if (GameSettings.GAMEPAUSED) {
            HideText();
            return;
        }

        if (doneScrolling) {
            // The countdown is reset to 2.5 s every frame until scrolling finishes, so the next
            // level loads 2.5 s after it does.
            loadNextLevelDelay -= Time.deltaTime;
            if (loadNextLevelDelay < 0) {
                GameSettings.LoadLevel(GameProgression.NextLevel());
            }
        } else {
            loadNextLevelDelay = 2.5f;
        }


        if (autoScroll) {
            // Steps past the last line too, which ends the scrolling.
            if (!doneScrolling) {
                scrollDelay -= Time.deltaTime;
                if (scrollDelay < 0) {
                    scrollDelay = autoScrollDelay;
                    UpdateIndex(-1);
                    if (!doneScrolling) {
                        // Landing on a blank line triggers one more silent step, so two blanks in
                        // a row leave the selection on the second one.
                        if (string.IsNullOrEmpty(lines[selected])) {
                            UpdateIndex(-1, false);
                        }
                    }
                }
            }
        }

        if (skipInputDelay > 0) {
            skipInputDelay -= Time.deltaTime;

        } else {
            skipInputs = 0;
        }

        bool skippingInput = false;
        for (int i = 0; i < 5; i++) {
            Vector2 inputDirection = God.InputDir(i);
            if (Mathf.Abs(inputDirection.y) > 0.25f) {
                skippingInput = true;
                if (skipInputDelay <= 0) {
                    skipInputs++;
                    // Held input repeats faster: the delays are 0.425, 0.325 and 0.225 s, then
                    // 0.125 s from the fourth step on.
                    skipInputDelay = Mathf.Clamp01((4 - skipInputs) * 0.1f) + .125f;
                    if (inputDirection.y > 0) {
                        // Up input moves toward earlier lines, because UpdateIndex inverts the
                        // sign.
                        UpdateIndex(1);
                        if (!doneScrolling) {
                            if (string.IsNullOrEmpty(lines[selected])) {
                                UpdateIndex(1, false);
                            }
                        }
                    } else {
                        UpdateIndex(-1);
                        if (!doneScrolling) {
                            if (string.IsNullOrEmpty(lines[selected])) {
                                UpdateIndex(-1, false);
                            }
                        }
                    }

                    // Any manual step restarts the idle wait before auto-scroll resumes.
                    scrollDelay = autoScrollSleepTime;
                }
            }
        }
        // Releasing the stick resets the repeat acceleration, so the next press reacts at once.
        if (!skippingInput) {
            skipInputs = 0;
            skipInputDelay = 0;
        }
        UpdateTexts();

        shake = Mathf.Lerp(shake, 0, 0.3f);
        // Eases the offset added by window shifts back to 0, so the text glides instead of
        // jumping.
        displayYOffset = Mathf.Lerp(displayYOffset, 0, 0.225f);
    }


    void HideText() {
        for (int i = 0; i < texts.Count; i++) {
            texts[i].TEXT = "";
        }
    }

    /// <summary>
    /// A negative i advances to the next line and a positive i goes back. Returns whether the
    /// selection changed; clamping at either end can leave it unchanged, and passing the end marks
    /// scrolling done.
    /// </summary>
    public bool UpdateIndex(int i, bool sound = true) {

        int oldSelect = selected;

        if (i < 0) {
            selected++;
        }
        if (i > 0) {
            selected--;
        }

        if (selected < 0) {
            selected = 0;
        }
        if (selected >= lines.Count) {
            selected = lines.Count - 1;
            doneScrolling = true;
        }

        // With 16 texts, the window moves one line per call. It shifts down once the selection is
        // more than 11 rows in, and up once it is fewer than 5 rows in.
        int roomLeft = 5; //how many empty text spaces to have before scrolling
        if (selected - lineOffsetIndex > texts.Count - roomLeft) {
            lineOffsetIndex++;
            // Raising displayYOffset by the same line cancels the visible jump, and Update then
            // eases it away.
            displayYOffset++;
        } else if (selected - lineOffsetIndex < roomLeft) {
            lineOffsetIndex--;
            if (lineOffsetIndex < 0) {
                lineOffsetIndex = 0;
            } else {
                displayYOffset--;
            }
        }

        shake = 0.1f;

        if (sound) {
            // A zero step plays the duck sound, the same as a forward step.
            if (i > 0) {
                SFXBrain.Play("sfx/player/stretch", this);
            } else {
                SFXBrain.Play("sfx/player/duck", this);
            }
        }

        if(selected != oldSelect) {
            return true;
        }

        return false;
    }

    void UpdateTexts() {
        float spacing = 2;
        // Starts half the pool's height above POS (16 texts × spacing 2 / 2 = 16 units) and moves
        // down 2 units per text.
        Vector2 textPos = POS + Vector2.up * (spacing*texts.Count*0.5f) + Vector2.down*displayYOffset*spacing;
        float wobble = ((shake * 0.5f) + 0.333f) * 3f;

        bool previousWasNothing = false;

        // Whether the line just above the window is blank decides the colour of the first text.
        if(lineOffsetIndex < 1 || string.IsNullOrEmpty( lines[lineOffsetIndex - 1])) {
            previousWasNothing = true;
        }

        for (int i = 0; i < texts.Count; i++) {
            int fixedIndex = i + lineOffsetIndex;

            SkrivaObject text = texts[i];
            // The selected line wobbles half as much as the others.
            var selectScale = fixedIndex == selected?1:2f;
            text.POS = textPos + dsine.Dir(i * 1.618f)*movement*wobble* selectScale;
            text.ROT = Mathf.Sin(dsine.sine1 + i * 1.618f) * rotation * wobble;


            bool red = false;
            bool green = false;
            if (fixedIndex < lines.Count) {
                var line = lines[fixedIndex];
                if (line.Length > 0) {
                    // Prefixes are checked in the order '@' for red, '!' for green and '#' for a
                    // localization key, so '@!#key' applies all three.
                    if (line[0] == '@') {
                        line = line.Substring(1);
                        red = true;
                    }
                    if (line[0]=='!') {
                        line = line.Substring(1);
                        green = true;
                    }

                    if (line[0] == '#') {
                        line = TextBank.Get(line.Substring(1));
                    }
                }

                text.TEXT = line;
            } else {
                text.TEXT = "";
            }

            Color color = ColorScheme.COMBO_BAR;



            // A line that follows a blank is drawn in the lantern colour unless it is green; a red
            // line overrides that.
            if (previousWasNothing && !green)
            {
                color = ColorScheme.LANTERN;
            }

            if (red)
            {
                color = ColorScheme.ENEMYBULLET;
            }

            if ((fixedIndex == selected)) {

                // The selected line turns bullet-coloured unless it follows a blank or is red;
                // green forces it either way.
                if ((!previousWasNothing && !red) || green) {
                    color = ColorScheme.BULLET;
                }
                
                // The shadow copies only the selected line and sits at the position before wobble
                // is added.
                textShadow.TEXT = text.TEXT;
                textShadow.POS = textPos;
                text.SetFontsize(56);
                textShadow.SetFontsize(56);
            } else {
                text.SetFontsize(46);
                textShadow.SetFontsize(46);
            }

            text.SetColor(color, true);

            // Blankness is judged on the displayed text, after prefixes are stripped and any key
            // is looked up.
            previousWasNothing = string.IsNullOrEmpty(text.TEXT);

            textPos += spacing*Vector2.down;
        }

        textShadow.SetColor(ColorScheme.SHADOW, true);
    }

    float loadNextLevelDelay;
}
