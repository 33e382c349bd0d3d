/*
 * On start, saves game stats and resends the online highscore if the last submission was recorded
 * as failed.
 */
using UnityEngine;

public class ScoreSender : MonoBehaviour
{
	private void Start()
	{
		GameStats.SaveStats();
		if (ScoreSaver.ONLINE_SCORE_FAILED)
		{
			ScoreSaver.UpdateOnlineHighscore();
		}
	}
}
