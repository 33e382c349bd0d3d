/*
 * Adds a click handler to one menu item that sets the main camera background to Uhh.RandomColor.
 */
using UnityEngine;

public class ExampleMenu : MonoBehaviour {

	private DittoMenuBrain menuBrain;

	public DittoMenuItem changecolor;

	void Start () {
		menuBrain = GetComponent<DittoMenuBrain>();
		changecolor.onClick += ChangeColor;
	}

	void ChangeColor(){
		Camera.main.backgroundColor = Uhh.RandomColor();
	}
}
