/*
 * Runs one page of a vertical menu built from the DittoMenuItem components on the same GameObject.
 * Start collects the enabled items, wires their Hide and Display to the onHide and onShow events,
 * and gives each item a shadow and a text from a static pool. Each LateUpdate toggles the page
 * with the pause or cancel button, reads stick and select input through Controls, and lays the
 * items out from top to bottom, starting at a camera viewport point. Showing the page pauses the
 * game and sets GameSettings.IN_MENU; hiding it clears that flag.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class DittoMenuBrain : MonoBehaviour {

	public bool hideable = true;
	public bool pauseGame = true;
	public bool mainMenu = true;
	public bool showMenu = true;
	public delegate void MenuEvent();
	public delegate void MenuItemEvent(DittoMenuItem item);
	public MenuEvent onHide;
	public MenuEvent onShow;
	public MenuEvent onMoveSelection;
	public MenuItemEvent onClick;
	private readonly string showMenuButton = "pause";
    private readonly string selectButton = "select";
    private readonly string cancelButton = "cancel";
	/// <summary>
	/// Needs at least one item, because SELECTED and ShowMenu index this list directly.
	/// </summary>
	List<DittoMenuItem> buttons = new List<DittoMenuItem>();
	int selectedId = 0;
	/// <summary>
	/// Counts down by a fixed 0.016 per Controls call; input is read again only once it is
	/// negative.
	/// </summary>
	float clickcooldown = -1;
	Vector2[] inputdir;

	public Vector2 POS{
		get{ return transform.position; } set{ transform.position = value; }
	}
	public float ROT{
		get{ return transform.rotation.eulerAngles.z; } set{ transform.rotation = Quaternion.Euler(0,0,value); }
	}

	DittoMenuItem SELECTED{
		get{ return buttons[selectedId];}
	}
    public bool offsetWithTextScale;

    void Start(){
		// With DONT_LOAD_SETTINGS set, the page keeps no items and no input buffer.
		if(CurrentLevel.DONT_LOAD_SETTINGS) return;
		buttons.Clear();
		DittoMenuItem[] items = GetComponents<DittoMenuItem>();
		for(int i=0; i<items.Length; i++){
			if(items[i].isActiveAndEnabled){
				buttons.Add(items[i]);
				onHide += items[i].Hide;
				onShow += items[i].Display;
			}
		}

		if(skrivaObjects==null){
			skrivaObjects = new List<SkrivaObject>();
		}
		// The pool holds two texts per item, shadow then text, and is shared by every menu. A
		// 3-item menu grows it to 6, and a later 2-item menu reuses the first 4.
		while(skrivaObjects.Count < buttons.Count*2){
			SkrivaObject shadowtext = Skriva.CreateText();
			shadowtext.name = "menu_item_shadow";
			shadowtext.StayForever();
			shadowtext.GUI.color = Color.clear;
			skrivaObjects.Add(shadowtext);

			SkrivaObject text = Skriva.CreateText();
			text.name = "menu_item";
			text.StayForever();
			text.GUI.color = Color.clear;
			skrivaObjects.Add(text);
		}

		for(int x=0; x<buttons.Count; x++){
			buttons[x].textShadow = skrivaObjects[x*2];
			buttons[x].text = skrivaObjects[x*2+1];
		}
		inputdir = new Vector2[5];

		HideMenu();
    }

	static List<SkrivaObject> skrivaObjects;

	void Update(){
		if(GameSettings.IN_MENU){
			God.SetPaused(true);
		}
	}

	void LateUpdate() {
		if(CurrentLevel.DONT_ALLOW_PAUSE){
			HideMenu();
			return;
		}
		if((!GameSettings.IN_MENU) && GameSettings.LOADINGLEVEL) return;
		if(GameSettings.IN_CONFIRMATION_MENU){
			// While a confirmation menu is open the cooldown keeps being reset, so Controls
			// ignores input for a few frames after it closes.
			clickcooldown = 0.15f;
			for(int i=0; i<buttons.Count; i++)
			buttons[i].Hide();
			return;
		}

		for(int x=0; x<5; x++){
			Player xPlayer = ReInput.players.GetPlayer(x);
			// Cancel toggles the page only while the game is paused. A main page hides only if
			// hideable; a sub page closes but leaves the game paused. Only the first player who
			// presses is handled each frame.
			if(xPlayer.GetButtonDown(showMenuButton) || (xPlayer.GetButtonDown(cancelButton) && GameSettings.GAMEPAUSED)){
				if(mainMenu){
					if(showMenu){
						if(hideable){
							ResetSelection();
							HideMenu();
							SFXBrain.Play("ui/pauseSelect", this);
						}
					}else{
						ShowMenu();
					}
				}else{
					if(showMenu){
						HideMenu();
						PauseGame();
					}
				}
				return;
			}
		}
		if(showMenu){
			Controls();
			if(!showMenu) return;

			float ratio = CameraBrain.OrthoRatio();
			Vector2 basePos = MENU_POS;
			for(int x=0; x<buttons.Count; x++){
				// Fires onSelected for the current item when its flag is clear, as happens after
				// ResetSelection or a hide.
				if((x == selectedId) && (!buttons[x].selected) && (buttons[x].onSelected != null)) {
					buttons[x].onSelected();
				}
				buttons[x].POS = basePos + buttons[x].Offset() * ratio;
				buttons[x].Display();
				// Rows step down by (1.5 + TEXT_SCALE × 0.5) × ratio, which is 2 × ratio at
				// TEXT_SCALE 1.
				basePos += Vector2.down * (1.5f + GameSettings.TEXT_SCALE * 0.5f) * ratio;
			}
		}
	}

    public Vector2 MENU_POS
    {
        get
        {
            // The point lies 15% from the left and 65% up the viewport, at depth 1. With
            // offsetWithTextScale and TEXT_SCALE 2 it becomes (0.03, 0.80).
            Vector3 offset = new Vector3(0.15f, 0.65f, 1);
            if (offsetWithTextScale)
            {
                offset.x -= (GameSettings.TEXT_SCALE - 1) * 0.12f;
                offset.y += (GameSettings.TEXT_SCALE - 1) * 0.15f;
            }
            return CameraBrain.CAM.ViewportToWorldPoint(offset);
        }
    }

    public void ResetSelection(){
		selectedId = 0;
	}

	void Controls(){
		if(clickcooldown>=0){
			// Starting from 0.1, input is skipped for seven calls (0.1, 0.084, … 0.004, -0.012)
			// before it is read.
			clickcooldown -= 0.016f;
			return;
		}
		for(int x=0; x<5; x++){
			Player xPlayer = ReInput.players.GetPlayer(x);
			Vector2 previousDir = inputdir[x];
			inputdir[x] = xPlayer.GetAxis2D("hori", "vert");

			float deadzone = 0.6f;
			// Pushing the stick up moves to the previous item, which is drawn higher.
			if(inputdir[x].y > deadzone && previousDir.y < deadzone){
				MoveSelected(-1);
			}
			if(inputdir[x].y < -deadzone && previousDir.y > -deadzone){
				MoveSelected( 1);
			}
			if(xPlayer.GetButtonDown(selectButton)){
				SELECTED.Click();
				if(onClick != null) onClick(SELECTED);
				clickcooldown = 0.1f;
			}
		}
	}

	void MoveSelected(int dir){
		int oldId = selectedId;
		selectedId += dir;
		// Going up from the first item wraps to the last. With only one item nothing changes and
		// no events fire.
		if(selectedId < 0){
			selectedId = buttons.Count-1;
		}
		if(selectedId>=buttons.Count){
			selectedId = 0;
		}

		if(oldId != selectedId){
			if(buttons[oldId].onDeselected != null){
				buttons[oldId].onDeselected();
			}
			if(SELECTED.onSelected != null){
				SELECTED.onSelected();
			}
			
			if(onMoveSelection != null){
				onMoveSelection();
			}
		}
	}

	/// <summary>
	/// Passing false skips onHide, so the item texts are left as they are. The pause is lifted only
	/// for a pausing page while no level is loading.
	/// </summary>
	public void HideMenu(bool invokeEvent = true){
		if(showMenu){
			if(invokeEvent && onHide != null) {
				onHide();
			}
			showMenu = false;
			GameSettings.IN_MENU = false;
			if( pauseGame && !GameSettings.LOADINGLEVEL){
				God.SetPaused(false);
			}
		}
	}

	public void ShowMenu(){
		if(!showMenu){
			if(onShow != null) {
				onShow();
			}
			// The current item is marked selected before the page shows. Each item's ShowMenu then
			// resets its lift and moves its texts to God.NOWHERE.
			if((buttons[selectedId].onSelected != null)) {
                buttons[selectedId].onSelected();
            }
			showMenu = true;
			clickcooldown = 0.1f;
			for(int i=0; i < buttons.Count; i++){
				buttons[i].ShowMenu();
			}
			PauseGame();
		}
	}

	void PauseGame(){
		God.SetPaused(true);
		GameSettings.IN_MENU = true;
	}

	public void ExitGame(){
		Application.Quit();
	}
}
