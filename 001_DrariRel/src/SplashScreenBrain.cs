/*
 * Holds a splash image in front of the camera and controls when it leaves. When center is set,
 * Start raises CurrentLevel.DELAY_OVERLAY, plays the entry sound and starts a coroutine that opens
 * a splash-overlay menu and waits for the flag to clear. LateUpdate keeps the splash placed and
 * scaled to the camera each frame. Once the flag is false, it plays the exit sound and tells every
 * SplashScreenPart child to fly off. The coroutine and LateUpdate both watch the same flag, so
 * clearing it both closes the overlay and starts the exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashScreenBrain : MonoBehaviour
{
	public bool center = true;
	public float Xoffset = 10;
	public float Yoffset = 0;
	public float scale = 1.25f;
	public float disappearSpeed = 1;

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
    public Vector2 LOCPOS
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }
    public float LOCROT
    {
        get { return transform.localRotation.eulerAngles.z; }
        set { transform.localRotation = Quaternion.Euler(0, 0, value); }
    }

    #endregion
    
    List<SplashScreenPart> parts = new List<SplashScreenPart>();

	private bool killedParts = false;

	void Start()
	{
		// Parts are gathered once in Start, so children added later are never killed off.
		foreach(SplashScreenPart part in GetComponentsInChildren<SplashScreenPart>())
		{
			parts.Add(part);
		}

		if(center)
		{
			CurrentLevel.DELAY_OVERLAY = true;
			StartCoroutine(PauseWhileShowing());
            SFXBrain.Play("ui/splashIn", this);
        }
    }

    IEnumerator PauseWhileShowing()
    {
        yield return new WaitForSeconds(0.05f);

        ConfirmationMenu.SplashOverlay(null);
        while(CurrentLevel.DELAY_OVERLAY)
        {
            yield return null;
        }
        // The menu is hidden only if it is still the splash overlay, so another menu opened in the
        // meantime is left alone.
        if(ConfirmationMenu.MENU_TYPE == ConfirmationMenu.MenuType.splashOverlay)
        {
            ConfirmationMenu.Hide();
        }
    }
	
	void LateUpdate()
	{
		if(center)
		{		
		
			float ratio = CameraBrain.OrthoRatio();
			// Offsets and scale are multiplied by CameraBrain.OrthoRatio. With the defaults, the
			// splash sits 10 ratio-units right of the camera centre at 1.25 times the ratio in
			// scale.
			POS = CameraBrain.POS + Vector2.right * ratio * Xoffset + Vector2.down * ratio * Yoffset;
			transform.localScale = Vector2.one * ratio * scale;

            // killedParts makes the exit sound and the KillOff calls happen only once.
            if(!killedParts && !CurrentLevel.DELAY_OVERLAY)
            {
                SFXBrain.Play("ui/splashOut", this);
                killedParts = true;
				foreach(SplashScreenPart part in parts)
				{
					part.KillOff();
				}
			}
		}
	}
}
