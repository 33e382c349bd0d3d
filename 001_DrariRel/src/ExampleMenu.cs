using UnityEngine;

/// <summary>
/// Sample wiring: adds a handler to one item's onClick.
/// </summary>
public class ExampleMenu : MonoBehaviour {

	private DittoMenuBrain mb;

	public DittoMenuItem changecolor;

	void Start () {
		mb = GetComponent<DittoMenuBrain>();
		changecolor.onClick += ChangeColor;
	}

	void ChangeColor(){
		// Fires before the item's built-in button action.
		Camera.main.backgroundColor = Uhh.RandomColor();
	}
}
