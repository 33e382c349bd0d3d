/*
 * Runs the title sequence. Eight reusable text objects drift on a DoubleSine while UpdateTexts
 * steps through timed credit cards; then the logo is revealed, and after five more seconds an
 * input prompt is requested every frame. Pressing select or jump on any of the first five players
 * skips straight to the logo. Once the logo shows, a press starts LoadUser, which signs the user
 * in through Platform and waits for save data. LoadMenu then leaves for the demo level or the main
 * menu. Awake and Update both keep settings loading and pausing disabled.
 */
using DrariRel;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartLogoScreen : MonoBehaviour
{
	public float movementSpeed = 1;


    public float movement = 1f, rotation = 5;
	
	private bool loadingMenu;
	private bool loadingUser;
	
	private bool logoHidden = true;

	List<SkrivaObject> texts = new List<SkrivaObject>();
	List<Color> colors = new List<Color>();
	
	int textIndex;
	float textTimer;
	 
	float inputpromptDelay = 5;

	List<string> textMem = new List<string>();
    public Agent inputPromptCaller;
    private DoubleSine dsine;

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

    #endregion

    void Awake ()
	{
		CurrentLevel.DONT_LOAD_SETTINGS = true;
		// Both flags are applied again in every Update, so a change made elsewhere lasts at most
		// one frame while this screen runs.
		CurrentLevel.DONT_ALLOW_PAUSE = true;
	}
    
	void Start()
	{
        dsine = new DoubleSine();
        MusicBrain.Play("menuIntro");
		CurrentLevel.SetHideHUD();
		
		// One colour slot is added per text, eight of each, so the indexes match. textMem must
		// never hold more than eight lines; the longest card holds six.
		for(int i = 0; i < 8; i++)
		{
			colors.Add(Color.white);
			CreateText();
		}
		
		// Starting the timer at 3 brings the first card after 2 seconds instead of 5.
		textTimer = 3;
	}

	void Update()
	{
        dsine.Update(Time.deltaTime * movementSpeed);

        CurrentLevel.DONT_LOAD_SETTINGS = true;
		CurrentLevel.DONT_ALLOW_PAUSE = true;
	
		// Once the menu is loading, input and text motion stop, but the flags above are still
		// applied.
		if(loadingMenu) {return;}

		
		// Checks players 0 to 4. The first press only reveals the logo; a later press plays a
		// sound and starts LoadUser unless it is already running. break keeps presses by other
		// players from also acting in the same frame.
		for(int i = 0; i < 5; i++)
		{
			if (God.ButtonOnDown(i,"select") || God.ButtonOnDown(i,"jump")) 
			{
				if(logoHidden)
				{
					ShowLogo();
					break;
				}
				if(!loadingUser) {
                    SFXBrain.Play("ui/pauseSelect", this);
					StartCoroutine(LoadUser(i));
				}
				break;
			}
		}


        if(logoHidden == true)
        {
            IntroOverlay.Intro( ColorScheme.BGC );

            float spacing = 2;
            // The text block is centred vertically on the camera from the current line count. With
            // 6 lines and spacing 2, the top line sits 6 units above the camera. All eight texts
            // are placed, empty ones included.
            Vector2 basepos = CameraBrain.POS + Vector2.up * (spacing * textMem.Count * 0.5f);

            for(int i = 0; i < texts.Count; i++)
            {
                // Each line is offset in phase by i times 1.618, so the lines drift out of step.
                texts[i].POS = basepos + dsine.Dir(i * 1.618f) * movement;
                texts[i].ROT = Mathf.Sin(dsine.sine1 + i * 1.618f) * rotation;
                basepos += spacing * Vector2.down;
            }

            UpdateTexts();
        }
        else
        {
		    if(inputpromptDelay > 0)
		    {
                inputpromptDelay -= Time.deltaTime;
            }
            else
            {
                InputPrompt.Select(inputPromptCaller);
            }
        }

    }

	void LoadMenu()
	{
		loadingMenu = true;
		ClearTexts();
		SFXBrain.Play("ui/startGame", this);

        if (Platform.Features.IsDemoBuild) {
            GameSettings.LoadLevel("SteamDemoLevel");
        } else {
            MusicBrain.Play("menu");
            GameSettings.GoToMainMenu();
        }
	}
	void ShowLogo()
	{
		logoHidden = false;
		ClearTexts();
		SFXBrain.Play("ui/logoReveal", this);
	}
	
	void UpdateTexts()
	{	
		// Cards change every 5 seconds. textIndex 1 to 4 fill textMem with the title and credit
		// lines. At 5 the timer is set to 3.75, so the blank pause before the logo lasts 1.25
		// seconds. At 6 the logo is revealed.
		textTimer += Time.deltaTime;
		
		if(textTimer > 5)
		{
			textTimer = 0;
			textIndex ++;
			
			ClearTexts();
			
			int i = 1;
			if(textIndex == i)
			{
				textMem.Add(TextBank.Get("gonner2"));
				SFXBrain.Play("ui/splashClick", this);
			}
			
			i ++;
			if(textIndex == i)
			{
				colors[0] = ColorScheme.SNAKE;
				textMem.Add(TextBank.Get("aih_game"));
				SFXBrain.Play("ui/splashClick", this);
			}
			
			i ++;
			if(textIndex == i)
			{
				textMem.Add(TextBank.Get("made_by"));
				colors[0] = ColorScheme.LANTERN;
				// The heading at index 0 gets LANTERN and every following line gets COIN.
				for(int j = 1; j < colors.Count; j ++)
				{
					colors[j] = ColorScheme.COIN;
				}
				textMem.Add("alex mora");
				textMem.Add("sam reed");
				textMem.Add("kim lund");
				textMem.Add("eva novak");
				textMem.Add("tom berg");
				SFXBrain.Play("ui/splashClick", this);
			}

			
			i ++;
			if(textIndex == i)
			{
				textMem.Add(TextBank.Get("published_by"));
				textMem.Add("Bright Harbor");
				colors[0] = ColorScheme.LANTERN;
				colors[1] = ColorScheme.ENEMYBULLET_PURE;
				SFXBrain.Play("ui/splashClick", this);
			}
			
			i ++;
			if(textIndex == i)
			{
				float displayTime = 1.25f;
				textTimer = 5 - displayTime;
				SFXBrain.Play("ui/splashOut", this);
			}
			
			i ++;
			if(textIndex == i)
			{
				ShowLogo();
			}
			
			// The new lines are applied 0.25 seconds after clearing, leaving a brief blank between
			// cards. Invoke looks SetText up by name, so renaming that method breaks this call
			// without a compiler error.
			Invoke("SetText", 0.25f);
		}
	}

	void SetText()
	{
		// Only as many texts as textMem holds are filled; the rest stay empty from ClearTexts.
		for(int i = 0; i < textMem.Count; i ++)
		{
			texts[i].TEXT = textMem[i];
			texts[i].SetColor(colors[i], true);
		}
	}
	
	void CreateText()
	{
		SkrivaObject skriva = Skriva.CreateText();

		skriva.SetFontsize(38);
		skriva.SetAlignment(TMPro.TextAlignmentOptions.Top);
		skriva.AddShadow();
		skriva.transcendIntro = true;
		skriva.SetColor(ColorScheme.BULLET_PURE, true);

		texts.Add(skriva);
	}
	
	void ClearTexts()
	{
		for(int i = 0; i < texts.Count; i ++)
		{
			texts[i].TEXT = "";	
			// Colours are reset by the same index, which relies on texts and colors having been
			// grown together in Start.
			colors[i] = ColorScheme.BULLET_PURE;
		}
		textMem.Clear();
	}

	IEnumerator LoadUser(int rewiredPlayerId)
	{
		loadingUser = true;

		Platform.Init();
		Platform.User.RequestSignIn();

		yield return null;

		yield return new  WaitWhile(() => 
		{
			return Platform.User.IsSigningIn;
		});

		yield return null;

		bool waitForInitComplete = true;
        // The loop waits while the user is authenticated until save data is available. If sign-in
        // did not authenticate, the loop is skipped and waitForInitComplete stays true. Only
        // loadingUser is then cleared, so a later press can retry.
        while (Platform.User.Authenticated)
        {
			if (G2PlatformManager.Instance.IsSaveDataAvailable) {
				waitForInitComplete = false;
				break;
			}

			yield return null;
		}

		if(!waitForInitComplete)
		{
			loadingUser = false;
			LoadMenu();
		}
		else
		{
			loadingUser = false;
		}
	}
}
