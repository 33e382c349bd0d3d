/*
 * Shows one modal message over the game: a plain overlay, a message with a single confirm option,
 * a yes/no prompt, or a splash with no text. The static show methods all go through the instance
 * stored in Start. Each fills the shared texts, sets the menu type and calls OnMenuDisplay. While
 * the menu is shown, LateUpdate keeps the game paused, places the texts around the camera each
 * frame and polls input. Confirming runs the stored callback and then Hide, which unpauses only if
 * the game was unpaused when the menu opened.
 */
using System;
using Rewired;
using UnityEngine;
using TMPro;

public class ConfirmationMenu : MonoBehaviour {
	public enum MenuType {
		hidden, overlay, confirmation, prompt, splashOverlay
	}
	static ConfirmationMenu inst = null;
	Action<bool> promptCallback;
	Action confirmCallback;

	/// <summary>
	/// Reads hidden when no instance has run Start yet.
	/// </summary>
	public static MenuType MENU_TYPE{get{return inst?.menuType??MenuType.hidden;}}

	public SkrivaObject information;
	SkrivaObject information_shadow;
	SkrivaObject option1, option2;
	string selectButton = "select";
	float defaultOptionTextSize = 56;
	MenuType menuType;
	int selection;
	/// <summary>
	/// Each of the three wobbling texts has its own DoubleSine, so they drift independently.
	/// </summary>
	DoubleSine dsine, dsine2, dsine3;
	bool needToUnpause;
	/// <summary>
	/// Holds the last stick direction of players 0 to 4, so a move registers only when the
	/// horizontal axis first crosses the dead zone.
	/// </summary>
	Vector2[] inputdir;
	/// <summary>
	/// Seconds of unscaled time during which input is ignored after a menu opens.
	/// </summary>
	float inputDelay;


	void Start () {
		inst = this;
		dsine = new DoubleSine();
		dsine2 = new DoubleSine();
		dsine3 = new DoubleSine();
		information_shadow = Skriva.CreateText();
		information_shadow.SetFontsize(64);
		information_shadow.SetAlignment(TextAlignmentOptions.Bottom);
		information = Skriva.CreateText();
		information.SetFontsize(64);
		information.SetAlignment(TextAlignmentOptions.Bottom);
		option1 = Skriva.CreateText();
		option1.SetFontsize(defaultOptionTextSize);
		option2 = Skriva.CreateText();
		option2.SetFontsize(defaultOptionTextSize);

		information.StayForever();
		information_shadow.StayForever();
		option1.StayForever();
		option2.StayForever();

		inputdir = new Vector2[5];
	}

	void LateUpdate(){
		if(menuType == MenuType.hidden) return;
		// Unscaled time keeps the wobble and the input delay running whatever Time.timeScale is.
		dsine.Update(Time.unscaledDeltaTime);
		dsine2.Update(Time.unscaledDeltaTime);
		dsine3.Update(Time.unscaledDeltaTime);
		// The pause is set again on every frame the menu is shown.
		God.SetPaused(true);
		Vector2 pos = CameraBrain.POS;
		float ratio = CameraBrain.OrthoRatio();

		information.SetColor(ColorScheme.GEAR);
		information_shadow.SetColor(ColorScheme.SHADOW);
		information_shadow.TEXT = information.TEXT;
		// The shadow sits 0.1 units right of and below the text, scaled by the camera ratio, and
		// does not wobble.
		Vector2 shadowoffset = new Vector2(1,-1) * 0.1f * ratio;
		if(menuType == MenuType.overlay){
			information.POS = pos + PosWobble(dsine, ratio);
			information_shadow.POS = pos + shadowoffset;
		}
		if(menuType == MenuType.confirmation){
			information.POS = pos + Vector2.up*2*ratio + PosWobble(dsine, ratio);
			information_shadow.POS = pos + Vector2.up*2*ratio + shadowoffset;

			option1.POS = pos + Vector2.down*2*ratio + PosWobble(dsine2, ratio);
			option1.SetColor(ColorScheme.BULLET_PURE);

			CheckInputs();
		}
		if(menuType == MenuType.prompt){
			information.POS = pos + Vector2.up*2*ratio + PosWobble(dsine, ratio);
			information_shadow.POS = pos + Vector2.up*2*ratio + shadowoffset;
			option1.POS = pos + (Vector2.down * 2f + Vector2.left * 2f) * ratio + PosWobble(dsine2, ratio);
			option2.POS = pos + (Vector2.down * 2f + Vector2.right * 2f) * ratio + PosWobble(dsine3, ratio);

			CheckInputs();

			bool opt1selected = selection == 0;
			option1.SetColor(opt1selected ? ColorScheme.BULLET_PURE : ColorScheme.ENEMYBULLET_PURE);
			option2.SetColor(opt1selected ? ColorScheme.ENEMYBULLET_PURE : ColorScheme.BULLET_PURE);
			// The chosen option is drawn at size 56 and the other at 42 (56 × 0.75).
			option1.SetFontsize(opt1selected ? defaultOptionTextSize : defaultOptionTextSize * 0.75f);
			option2.SetFontsize(opt1selected ? defaultOptionTextSize * 0.75f : defaultOptionTextSize);
		}
		// A splash given a callback is dismissed by select like a confirmation.
		if(menuType == MenuType.splashOverlay && confirmCallback != null){
			CheckInputs();
		}
	}

	Vector2 PosWobble(DoubleSine dsine, float ratio){
		return dsine.Dir(0) * 0.1f * ratio;
	}

	void PressedConfirm(){
		if(menuType == MenuType.confirmation || menuType == MenuType.splashOverlay){
			SFXBrain.Play("ui/pauseSelect", this);
			if(confirmCallback!=null) confirmCallback.Invoke();
		}
		if(menuType == MenuType.prompt){
			bool yes = selection == 0;
			SFXBrain.Play("ui/pauseSelect", this);
			if(promptCallback!=null) promptCallback.Invoke(yes);
		}
		Hide();
	}

	void CheckInputs(){
		if(inputDelay>0){
			inputDelay -= Time.unscaledDeltaTime;
			return;
		}
		// Any of players 0 to 4 can move the selection or confirm.
		for(int x=0; x<5; x++){
			Player xPlayer = ReInput.players.GetPlayer(x);
			if(menuType == MenuType.prompt){
				Vector2 previousDir = inputdir[x];
				inputdir[x] = xPlayer.GetAxis2D("hori", "vert");

				float deadzone = 0.6f;
				// With a previous x of 0.2 and a current x of -0.7, the left branch fires once.
				// Holding -0.7 on the next frame does not repeat it. Pushing toward the option
				// already chosen plays the back sound instead.
				if(inputdir[x].x < -deadzone && previousDir.x > -deadzone){
					if(selection != 0){
						selection = 0;
						SFXBrain.Play("ui/pauseMove", this);
					} else SFXBrain.Play("ui/pauseBack", this);
				}
				if(inputdir[x].x>deadzone && previousDir.x < deadzone){
					if(selection != 1){
						selection = 1;
						SFXBrain.Play("ui/pauseMove", this);
					} else SFXBrain.Play("ui/pauseBack", this);
				}
			}
			
			if(xPlayer.GetButtonDown(selectButton)){
				PressedConfirm();
			}
		}
		
		// Wraps selection back into 0 or 1.
		selection = (selection + 1000)%2;
	}

	static void ClearMessages(){
		inst.information.TEXT = "";
		inst.information_shadow.TEXT = "";
		inst.option1.TEXT = "";
		inst.option2.TEXT = "";
	}

	void OnMenuDisplay(){
		// Each display restarts the 0.15 s input delay.
		inputDelay = 0.15f;
		GameSettings.IN_CONFIRMATION_MENU = true;
		if(menuType != MenuType.splashOverlay)
			SFXBrain.Play("ui/pauseEnter", inst);
		// Records whether GameSettings.PAUSED was false at opening, so Hide lifts the pause only
		// in that case.
		needToUnpause = !GameSettings.PAUSED;
	}

	/// <summary>
	/// Needs inst to be set by Start. It also clears all four texts, so the next menu starts blank.
	/// </summary>
	public static void Hide(){
		inst.menuType = MenuType.hidden;
		GameSettings.IN_CONFIRMATION_MENU = false;
		if(inst.needToUnpause){
			God.SetPaused(false);
		}
		ClearMessages();
	}

	bool Something(){
		return false;
	}

	public static void OverlayMessage(string message){
		ClearMessages();
		inst.menuType = MenuType.overlay;
		inst.information.TEXT = message;
		inst.OnMenuDisplay();
	}

	public static void ConfirmationMessage(string message, string optionMessage, Action callback){
		// ConfirmationMessage and SplashOverlay share confirmCallback, so opening one replaces the
		// other's callback.
		inst.confirmCallback = callback;
		ClearMessages();
		inst.menuType = MenuType.confirmation;
		inst.information.TEXT = message;
		inst.option1.TEXT = optionMessage;
		inst.option1.SetAlignment(TextAlignmentOptions.Center);
		inst.OnMenuDisplay();
	}

	/// <summary>
	/// With a null callback the splash cannot be dismissed by input and stays until Hide is called.
	/// </summary>
	public static void SplashOverlay(Action callback){
		inst.confirmCallback = callback;
		ClearMessages();
		inst.menuType = MenuType.splashOverlay;
		inst.OnMenuDisplay();
	}

	/// <summary>
	/// Option1 is the left choice and invokes the callback with true. With defaultOption true the
	/// selection starts there; with false it starts on option2.
	/// </summary>
	public static void PromptMessage(string message, string yesMessage, string noMessage, Action<bool> callback, bool defaultOption = true){
		inst.promptCallback = callback;
		ClearMessages();
		inst.menuType = MenuType.prompt;
		inst.information.TEXT = message;
		inst.option1.TEXT = yesMessage;
		inst.option2.TEXT = noMessage;
		inst.option1.SetAlignment(TextAlignmentOptions.Right);
		inst.option2.SetAlignment(TextAlignmentOptions.Left);
		inst.selection = defaultOption?0:1;
		inst.OnMenuDisplay();
	}
}
