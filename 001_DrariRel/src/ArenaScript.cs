/*
 * Shows a score counter for each agent in God.IKKS and turns on friendly fire. A fighter's number
 * goes up each time that agent is hurt. Update rebuilds the fighter list whenever the agent count
 * changes, then redraws each counter in its agent's color.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaScript : MonoBehaviour
{
	private class Fighter
	{
		public Agent agent;

		public SkrivaObject text;

		public int score;
	}

	private List<Fighter> fighters = new List<Fighter>();

	private void Start()
	{
		GameSettings.FRIENDLYFIRE = true;
	}

	private void Update()
	{
		// Only the counts are compared, so swapping one agent for another without changing the
		// count does not trigger a rebuild.
		if (God.IKKS.Count != fighters.Count)
		{
			UpdateFighterList();
		}
		for (int i = 0; i < fighters.Count; i++)
		{
			fighters[i].text.TEXT = string.Concat(fighters[i].score);
			fighters[i].text.SetColor(fighters[i].agent.ANIM.COLOR);
			Vector2 textPos = CameraBrain.CAM.ViewportToWorldPoint(Vector2.up);
			// Rows stack down from the top-left corner of the viewport. Row 0 sits 19 units down
			// (10 + 3*3), row 1 sits 22 down, and the offset is scaled by the camera's ortho
			// ratio.
			textPos += (Vector2.down * 10f + Vector2.down * (i + 3) * 3f) * CameraBrain.OrthoRatio();
			textPos += Vector2.right * 3f;
			fighters[i].text.POS = textPos;
		}
	}

	private void UpdateFighterList()
	{
		for (int i = 0; i < fighters.Count; i++)
		{
			// Old agents are unsubscribed before the list is cleared so they stop calling OnHurt.
			// Every rebuild resets all scores to zero.
			fighters[i].agent.onHurt -= OnHurt;
			Object.Destroy(fighters[i].text.gameObject);
		}
		fighters.Clear();
		for (int j = 0; j < God.IKKS.Count; j++)
		{
			Fighter fighter = new Fighter();
			fighter.agent = God.IKKS[j];
			fighter.text = Skriva.CreateText();
			God.IKKS[j].onHurt += OnHurt;
			fighters.Add(fighter);
		}
	}

	private void OnHurt(Agent caller)
	{
		for (int i = 0; i < fighters.Count; i++)
		{
			if (fighters[i].agent == caller)
			{
				fighters[i].score++;
			}
		}
	}
}
