/*
 * Shows a single "press button" hint beside one agent at a time, through a static instance.
 * Callers use Jump, Dash, Shoot or Juggle on every frame they want the hint. Each call goes to
 * Display, which sets display. Update animates the hint and then clears display, so the hint
 * disappears one frame after the calls stop. With keyboard or mouse the hint is a line of text
 * naming the key. Otherwise the four InputButton icons appear in a diamond, with the requested one
 * selected.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Linq;
using Rewired;
using static DrariRel.Platform;

public class InputPrompt : MonoBehaviour
{
    public GameObject jumpPrefab;
    public GameObject dashPrefab;
    public GameObject shootPrefab;
    public GameObject jugglePrefab;
    InputButton jump;
    InputButton dash;
    InputButton shoot;
    InputButton juggle;
    InputButton currentButton;

    public Vector2 textDisplayOffset;
    public Vector2 buttonDisplayOffset;
    /// <summary>
    /// Assigned in Start, so the static calls need Start to have run first.
    /// </summary>
    static InputPrompt inst;

    SkrivaObject text;
    float displayTimer;
    bool display;
    Agent lastCaller;
    DoubleSine dsine;
    
    void Start()
    {
        dsine = new DoubleSine();
        inst = this;
        jump = Instantiate(jumpPrefab).GetComponent<InputButton>();
        jump.transform.SetParent(transform);
        dash = Instantiate(dashPrefab).GetComponent<InputButton>();
        dash.transform.SetParent(transform);
        shoot = Instantiate(shootPrefab).GetComponent<InputButton>();
        shoot.transform.SetParent(transform);
        juggle = Instantiate(jugglePrefab).GetComponent<InputButton>();
        juggle.transform.SetParent(transform);
    }

    void Update()
    {
        // The text object is created on first Update, and the prompt starts hidden.
        if (text == null)
        {
            text = Skriva.CreateText();
            text.SetAlignment(TextAlignmentOptions.Right);
            text.SetFontsize(36);
            text.AddShadow();
        }
        if (display == false)
        {
            text.TEXT = "";
            lastCaller = null;
            currentButton = null;
            jump.Hide();
            dash.Hide();
            shoot.Hide();
            juggle.Hide();
            return;
        }
        
        dsine.Update(Time.deltaTime);
        text.ROT = Mathf.Sin(dsine.sine1);
        currentButton.ROT = Mathf.Cos(dsine.sine2) * 15;

        displayTimer += Time.deltaTime;
        // Cleared every frame, so Display must be called again on the next frame to keep the
        // prompt up.
        display = false;
    }

    void Display(Agent caller, InputButton button, string message)
    {
        // While one agent holds the prompt, calls from other agents are ignored until it lapses.
        if (display && lastCaller != caller) return;
        // lastCaller is null only after a hidden frame, so a fresh appearance restarts the timer
        // and plays the particle burst and the talk sound once.
        if (lastCaller == null)
        {
            displayTimer = 0;
            ParticleBrain.Bloop(caller.POS, Vector2.up+Uhh.RandomVector(0.5f), ColorScheme.GEAR_PURE);
            SFXBrain.Play("sfx/player/talk", caller);
        }
        
        lastCaller = caller;
        currentButton = button;
        display = true;

        if (!GameSettings.SHOW_TEXT)
        {
            return;
        }
        
        // Nothing is positioned for the first 0.125 seconds, and the buttons stay in their hidden
        // state during that time.
        if (displayTimer < 0.125f)
        {
            return;
        }

        float ortho = CameraBrain.OrthoRatio();
        float bounceDist = 0.025f;
        Vector2 buttonDisplayPos = caller.POS + buttonDisplayOffset * ortho;
        float spread = 1.25f;

        if (IsKeyboardAndMousePrompt())
        {
            jump.Hide();
            dash.Hide();
            shoot.Hide();
            juggle.Hide();
            text.SetAlignment(TextAlignmentOptions.Center);
            text.TEXT = message+" "+button.GetKeyboardButtonMapping();
            text.POS = caller.POS + new Vector2(0, textDisplayOffset.y) * ortho + dsine.Dir(180) * bounceDist;
            text.SetColorA(ColorScheme.GEAR_PURE);
            return;
        }
        // The diamond puts jump below, dash right, shoot left and juggle above, each 1.25 units
        // times the camera ratio from the center. Each button bobs with a phase offset 90 degrees
        // apart from the next.
        jump.Show(buttonDisplayPos + new Vector2(0, -1) * spread * ortho + dsine.Dir(0) * bounceDist, button == jump);
        dash.Show(buttonDisplayPos + new Vector2(1, 0) * spread * ortho + dsine.Dir(90) * bounceDist, button == dash);
        shoot.Show(buttonDisplayPos + new Vector2(-1, 0) * spread * ortho + dsine.Dir(180) * bounceDist, button == shoot);
        juggle.Show(buttonDisplayPos + new Vector2(0, 1) * spread * ortho + dsine.Dir(270) * bounceDist, button == juggle);

        text.SetAlignment(TextAlignmentOptions.Right);
        text.TEXT = message;
        text.POS = caller.POS + textDisplayOffset * ortho + dsine.Dir(180) * bounceDist;
        text.SetColorA(ColorScheme.GEAR_PURE);
    }

    public static void Jump(Agent caller) => inst.Display(caller, inst.jump, TextBank.Get("press_x"));
    
    public static void Dash(Agent caller) => inst.Display(caller, inst.dash, TextBank.Get("press_x"));
    
    public static void Shoot(Agent caller) => inst.Display(caller, inst.shoot, TextBank.Get("press_x"));
    
    public static void Juggle(Agent caller) => inst.Display(caller, inst.juggle, TextBank.Get("press_x"));
    
    /// <summary>
    /// Select reuses the jump button.
    /// </summary>
    public static void Select(Agent caller) => Jump(caller);
    
    public static bool IsKeyboardAndMousePrompt()
    {
        // A joystick default always means button icons.
        if (Features.GetDefaultControllerType() == ControllerType.Joystick)
        {
            return false;
        }
        
        // Checks Rewired player 0's last active controller, then its first connected controller,
        // then the default type, and returns true when the result is a keyboard or a mouse.
        return new[] { ControllerType.Keyboard, ControllerType.Mouse }
            .Contains(ReInput.players.GetPlayer(0)
                .controllers
                .GetLastActiveController()
                ?.type
                ?? ReInput.players.GetPlayer(0)
                    .controllers
                    .Controllers
                    .FirstOrDefault(x => x.isConnected)
                    ?.type
                ?? Features.GetDefaultControllerType());
    }
}
