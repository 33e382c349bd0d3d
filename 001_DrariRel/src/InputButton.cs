/*
 * One button icon inside an input prompt. Show and Hide switch it on and off. While it is shown
 * and selected, Update polls Rewired for its action, pulses the icon, shrinks it while pressed,
 * and bursts particles at the moment the press begins. GetKeyboardButtonMapping returns the name
 * of the keyboard key bound to the action, for text-only prompts.
 */
using System.Linq;
using UnityEngine;

public class InputButton : MonoBehaviour
{
    public SpriteRenderer buttonFace;
    public SpriteRenderer shadow;
    public string buttonName;
    public string rewiredAction;
    ColorBrain colorBrain;
    SpriteRenderer ren;

    bool displaying;
    bool selected;

    bool pressed;
    DoubleSine dsine;

    void Awake()
    {
        dsine = new DoubleSine();
        colorBrain = GetComponent<ColorBrain>();
        ren = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // A hidden button skips everything, including moving its shadow.
        if (displaying == false) return;

        if (selected)
        {
            CheckIfPressed();
            dsine.Update(Time.deltaTime * 10);
            float size = 3;
            // A selected button eases toward scale 3, wobbling by 0.1, or toward 2.25 while
            // pressed. An unselected one eases toward 2. Every target is multiplied by the camera
            // ratio.
            if (pressed) size = 2.25f;
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * (size + Mathf.Sin(dsine.sine1) * 0.1f) * CameraBrain.OrthoRatio(), 0.2f);
            colorBrain.lightness = 1.25f;
            buttonFace.color = Color.clear;
        }
        else
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 2f * CameraBrain.OrthoRatio(), 0.2f);
            colorBrain.lightness = 1;
            buttonFace.color = ColorScheme.BGC;
        }

        shadow.transform.position = POS + new Vector2(-1, -1) * 0.1f;
    }

    void CheckIfPressed()
    {
        bool wasPressed = pressed;
        pressed = false;

        // An empty action name can never register as pressed.
        if (string.IsNullOrEmpty(rewiredAction) == false)
        {
            // Checks all five Rewired players, so a press by anyone counts. An action that no
            // input matches simply never registers.
            for (int i=0;i<5;i++)
            {
                if (Rewired.ReInput.players.GetPlayer(i).GetButton(rewiredAction))
                {
                    pressed = true;
                }
            }
        }
        
        // The particles fire only on the frame a press begins, not while the button is held.
        if (!wasPressed && pressed)
        {
            ParticleBrain.Bloop(POS, Vector2.up+Uhh.RandomVector(0.7f), ren.color);
        }
    }

    public void Hide()
    {
        displaying = false;
        POS = God.NOWHERE;
        transform.localScale = Vector3.zero;
    }

    public void Show(Vector2 pos, bool isSelected)
    {
        // The starting scale is snapped only on the first Show after a Hide. A selected button
        // snaps to 3, an unselected one to 1, and Update then eases both from there.
        if (!displaying)
        {
            if (isSelected)
            {
                transform.localScale = Vector3.one * 3f * CameraBrain.OrthoRatio();
            }
            else
            {
                transform.localScale = Vector3.one * 1f * CameraBrain.OrthoRatio();
            }
        }
        selected = isSelected;
        displaying = true;
        POS = pos;
    }

    public Vector2 POS {
        get{return transform.position;}
        set{transform.position = value;}
    }
    public float ROT {
        get{return transform.rotation.eulerAngles.z;}
        set{transform.rotation = Quaternion.Euler(0,0,value);}
    }

    public Vector2 LOCPOS {
        get{return transform.localPosition;}
        set{transform.localPosition = value;}
    }
    public float LOCROT {
        get{return transform.localRotation.eulerAngles.z;}
        set{transform.localRotation = Quaternion.Euler(0,0,value);}
    }
    public bool PRESSED {
        get {return pressed;}
        set {pressed = value;}
    }


    /// <summary>
    /// Returns the localized name of the action when Rewired is not ready or no enabled keyboard
    /// element is found. Otherwise it returns the element name of the first enabled mapping in the
    /// "Default" map of Rewired player 4.
    /// </summary>
    public string GetKeyboardButtonMapping()
    {
        string text = TextBank.Get(rewiredAction);

        if (Rewired.ReInput.isReady == false)
        {
            return text;
        }

        var player = Rewired.ReInput.players.GetPlayer(4);
        return player
            .controllers
            .Controllers
            .Where(c => c.isConnected)
            .Where(c => c.type == Rewired.ControllerType.Keyboard)
            .Select(c => player.controllers.maps.GetMap(c.type, c.id, "Default", "Default"))
            .SelectMany(m => m.ElementMapsWithAction(rewiredAction))
            .Where(x => x.enabled)
            .FirstOrDefault()?.elementIdentifierName ?? text;
    }
}
