/*
 * Shows the game version, with " Demo" added in demo builds, and shows the signed-in user's name
 * above it when there is one. The text is visible only while GameSettings.IN_MENU is true.
 */
using DrariRel;
using UnityEngine;

public class GameInfoText : MonoBehaviour 
{
	SkrivaObject skrivaObject;
	ulong userId;
	bool showUser;

	bool ShouldShowUser
	{
		get
		{
			return Platform.User.Authenticated && !string.IsNullOrEmpty(Platform.User.UserName);
		}
	}

	bool Visible
	{
		get
		{
			return GameSettings.IN_MENU;
		}
	}

	void Start () 
	{
		skrivaObject = GetComponent<SkrivaObject>();
		skrivaObject.StayForever();
		UpdateText();
	}
	
	void Update () 
	{
		// UpdateText caches the sign-in state and the user ID. Comparing against those cached
		// values rebuilds the string only when one of them changes, not on every frame.
		if(showUser != ShouldShowUser || userId != Platform.User.UserID)
		{
			UpdateText();
		}

		skrivaObject.visible = Visible;
		if(skrivaObject.visible)
		{
			skrivaObject.SetColor(ColorScheme.BULLET, true);
		}
	}

	private void UpdateText()
	{
		string versionText = TextBank.Get("game_version") + " " + Application.version;
		if (Platform.Features.IsDemoBuild) {
			versionText += " Demo";
		}
		userId = Platform.User.UserID;
		showUser = ShouldShowUser;
		if(showUser)
		{
			// The label's text key comes from Platform.Features.GetUserPrefix, so the prefix can
			// differ per platform.
			string userName = TextBank.Get(Platform.Features.GetUserPrefix()) + ": " + Platform.User.UserName;
			skrivaObject.TEXT = userName + "\n" + versionText;
		}
		else
		{
			skrivaObject.TEXT = versionText;
		}
	}
}
