/*
 * Drives one button of a DittoMenuBrain page: its title, its pair of shadow and text, and what a
 * click does. The brain assigns the two texts and sets POS every frame. Display then colors the
 * texts and lifts the text off the shadow by an amount that eases toward 2 when selected and
 * toward 1 otherwise. Click runs onClick and then the action for buttonType; some actions first
 * ask ConfirmationMenu for a yes/no before loading a level.
 */
using UnityEngine;
using DrariRel;
using Rewired;
using UnityEngine.SceneManagement;

public class DittoMenuItem : MonoBehaviour {

	public enum ButtonType{
		resume, reloadLevel, loadLevel, startChain, openMenu, quitgame, other, openWeb
	}

	public ButtonType buttonType = ButtonType.other;
	public string title = "button";
	public string instruction = "";
	public string customClickSound = "";
    public bool getTranslatedTitle = true;
	public DittoMenuBrain menuToOpen;
	public DittoMenuBrain.MenuEvent onClick;
	public DittoMenuBrain.MenuEvent onSelected;
	public DittoMenuBrain.MenuEvent onDeselected;
	public bool customTitle;
	public bool customColor;
	public bool progressKiller;

	[HideInInspector]
	public bool selected;
	public SkrivaObject text, textShadow;
	DittoMenuBrain brain;
	DoubleSine dsine;
	public FeatureMask requiredFeatures;

	public Vector2 POS{
		get{ return transform.position; } set{ transform.position = value; }
	}
	public float ROT{
		get{ return text.ROT; } set{ text.ROT = value; }
	}
	float selectedOffset = 0;
	public void SetText(string text){
		if(this.text==null) return;
		if(textShadow==null) return;
		this.text.TEXT = text;
		textShadow.TEXT = text;
	}
	public string GetText(){
		return text.TEXT;
	}

	void Awake(){
		// With God.HASMENU set, the item removes itself. An item disabled here for missing
		// features is left out by the brain's Start.
		if(God.HASMENU){
			Destroy(gameObject);
			return;
		}
		brain = GetComponent<DittoMenuBrain>();
		dsine = new DoubleSine();
		if(!requiredFeatures.IsValid()){
			enabled = false;
		}
	}

	void Start(){
		onSelected += Selected;
		onDeselected += Deselected;
		// Hiding the page deselects the item, and showing it refreshes the title.
		brain.onHide += Deselected;
		brain.onHide += Hide;
		brain.onShow += SetTitle;
		TextBank.onLanguageChange += OnLanguageChange;
	}

	void OnDestroy(){
		TextBank.onLanguageChange -= OnLanguageChange;
	}

	// The texts are shared by every menu, so only the shown menu's items retitle them.
	void OnLanguageChange(){
		if(brain.showMenu) SetTitle();
	}
	
	void SetTitle(){
		if(customTitle) return;
		if(getTranslatedTitle)
			text.TEXT = TextBank.Get(title);
		else
			text.TEXT = "." + title;
		textShadow.TEXT = text.TEXT;
	}

	public void Click(){
		if(onClick != null) onClick();
		// Each branch tests buttonType on its own, so only the matching one runs, after onClick.
		if(buttonType == ButtonType.resume){
			brain.HideMenu();
			SFXBrain.Play("ui/pauseSelect", this);
			ClearInputs();
		}
		if(buttonType == ButtonType.reloadLevel){
			God.PrepareForSceneChange();
			GameSettings.ReloadLevel();
			// Passing false skips onHide, so the texts are not cleared during the scene change.
			brain.HideMenu(false);
		}
		if(buttonType == ButtonType.loadLevel){
			// If progressKiller is set, the score is above zero and GameProgression.SAFE_TO_LEAVE
			// is false, the player is asked first. ConfirmLoadLevel then loads instruction on yes.
			if(progressKiller && God.COMBO.score>0 && (!GameProgression.SAFE_TO_LEAVE)){
				ConfirmationMenu.PromptMessage(TextBank.Get("lose_progress"), TextBank.Get("yes"), TextBank.Get("no"), ConfirmLoadLevel);
			}else{
				God.PrepareForSceneChange();
				MusicBrain.SetPaused(true);
				SFXBrain.Play("ui/pauseSelect", this);
				GameSettings.LoadLevel(instruction);
				brain.HideMenu(false);
			}
		}
		if(buttonType == ButtonType.startChain){
			God.PrepareForSceneChange();
			GameProgression.CreateChain(instruction);
			GameSettings.LoadLevel(GameProgression.NextLevel());
			brain.HideMenu(false);
		}
		if(buttonType == ButtonType.quitgame){
			if(Platform.Features.IsDemoBuild || SceneManager.GetActiveScene().name == GameSettings.MAIN_MENU_NAME){
				brain.HideMenu(false);
				brain.ExitGame();
			}else if(progressKiller && God.COMBO.score>0){
				// instruction is overwritten with the main menu name so that ConfirmLoadLevel
				// loads it.
				instruction = GameSettings.MAIN_MENU_NAME;
				ConfirmationMenu.PromptMessage(TextBank.Get("lose_progress"), TextBank.Get("yes"), TextBank.Get("no"), ConfirmLoadLevel);
			}else{
				MusicBrain.SetPaused(true);
				GameSettings.GoToMainMenu();
				God.SetPaused(false);
				brain.HideMenu();
			}
		}
		if(buttonType == ButtonType.openWeb){
			Application.OpenURL(instruction);
		}
		if(buttonType == ButtonType.openMenu){
			// Leaving a sub page resets its selection to the first item.
			if(!brain.mainMenu){
				brain.ResetSelection();
			}
			brain.HideMenu();
			menuToOpen.ShowMenu();
			Input.ResetInputAxes();
			ClearInputs();
		}
	}
	void ConfirmLoadLevel(bool choice){
		if(choice){
			God.PrepareForSceneChange();
			MusicBrain.SetPaused(true);
			GameSettings.LoadLevel(instruction);
		}
		// The page is hidden on either answer, without onHide.
		brain.HideMenu(false);
	}
	void BackToMenu(bool value){
		if(value){
			GameSettings.LoadLevel("IntroScreen");
			brain.HideMenu(false);
		}
	}

	void ClearInputs(){
		for(int x=0; x<5; x++){
			Player xPlayer = ReInput.players.GetPlayer(x);
			xPlayer.ClearInputEventDelegates();
		}
	}

	void Selected(){
		selected = true;
		// Starting at 2.5 to 3 lets Display ease the lift down to 2. Deselecting drops it to 0.25
		// so it rises back to 1.
		selectedOffset = Random.Range(2.5f, 3);
	}
	void Deselected(){
		selected = false;
		selectedOffset = 0.25f;
	}

	public void Hide(){
		text.GUI.color = Color.clear;
		textShadow.GUI.color = Color.clear;
	}
	public void Display()
	{
		if(text!=null && text.GUI!=null && textShadow!=null && textShadow.GUI!=null){
			dsine.Update(Time.unscaledDeltaTime);
			Color selectedColor = ColorScheme.BULLET_PURE;
			Color idleColor = ColorScheme.ENEMYBULLET_PURE;
			if(customColor) idleColor = ColorScheme.GEAR;
			text.GUI.color =  (selected ? selectedColor : idleColor);
			textShadow.GUI.color = ColorScheme.SHADOW;

			Vector2 shadowoffset = new Vector2(1,1) * 0.175f;
			// Moves 35% of the way to the target each frame, so from 3 it goes to 2.65 and then
			// about 2.42.
			selectedOffset = Mathf.Lerp(selectedOffset, selected?2:1, 0.35f);
			Vector2 basePos = POS;
			// The shadow stays at POS, and the text shifts up and right by 0.175 × selectedOffset
			// × ratio.
			text.POS = basePos + shadowoffset * (selectedOffset*CameraBrain.OrthoRatio());
			textShadow.POS = basePos;
		}
	}
	public void ShowMenu(){
		selectedOffset = 3;
		text.POS = textShadow.POS = God.NOWHERE;
	}

	public Vector2 Offset(){
		// Gives a wobble of 0.1 units, which the brain scales by the camera ratio.
		return dsine.Dir(0)*0.1f;
	}
}
