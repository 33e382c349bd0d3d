using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

// Token: 0x0200044A RID: 1098
public class Skriva : MonoBehaviour
{
	// Token: 0x06001DA4 RID: 7588 RVA: 0x000DE119 File Offset: 0x000DC319
	private void Awake()
	{
		// The first instance becomes the shared one; later ones still gather scene texts into
		// their own list, which the static methods never read.
		if (Skriva.inst == null)
		{
			Skriva.inst = this;
			this.canvas = base.GetComponentInChildren<Canvas>();
		}
		foreach (SkrivaObject skrivaObject in UnityEngine.Object.FindObjectsOfType<SkrivaObject>())
		{
			// Menu items are left out of the list, so Reset never destroys them.
			if (skrivaObject.gameObject.GetComponent<DittoMenuItem>() == null)
			{
				this.texts.Add(skrivaObject);
			}
		}
	}

	// Token: 0x06001DA5 RID: 7589 RVA: 0x000DE140 File Offset: 0x000DC340
	private void Update()
	{
	}

	// Token: 0x06001DA6 RID: 7590 RVA: 0x000DE142 File Offset: 0x000DC342
	public static void Reset()
	{
		if (Skriva.inst == null)
		{
			MonoBehaviour.print("no skriva inst in scene");
			return;
		}
		// Null checks skip texts already destroyed elsewhere; texts marked to stay are dropped
		// from the list but kept alive.
		for (int i = 0; i < Skriva.inst.texts.Count; i++)
		{
			SkrivaObject skrivaObject = Skriva.inst.texts[i];
			if (skrivaObject != null && skrivaObject.gameObject != null && skrivaObject.DESTROYWHENSCENESWITCHES)
			{
				UnityEngine.Object.Destroy(skrivaObject.gameObject);
			}
		}
		Skriva.inst.texts.Clear();
	}

	// Token: 0x06001DA7 RID: 7591 RVA: 0x000DE160 File Offset: 0x000DC360
	public static SkrivaObject CreateTextCentered()
	{
		SkrivaObject skrivaObject = Skriva.CreateText();
		skrivaObject.GUI.alignment = TextAlignmentOptions.Bottom;
		return skrivaObject;
	}

	// Token: 0x06001DA8 RID: 7592 RVA: 0x000DE17C File Offset: 0x000DC37C
	public static SkrivaObject CreateText()
	{
		if (Skriva.inst == null)
		{
			// Looks up an instance lazily so text can be created before this Awake runs; with none
			// in the scene the next line throws.
			Skriva.inst = UnityEngine.Object.FindObjectOfType<Skriva>();
		}
		if (Skriva.inst.canvas == null)
		{
			Skriva.inst.Init();
		}
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(Skriva.inst.textPrefab, Vector2.zero, Quaternion.identity);
		// worldPositionStays false keeps the prefab's local layout under the canvas.
		gameObject.transform.SetParent(Skriva.inst.canvas.transform, false);
		SkrivaObject component = gameObject.GetComponent<SkrivaObject>();
		Skriva.inst.texts.Add(component);
		return component;
	}

	// Token: 0x06001DA9 RID: 7593 RVA: 0x000DE210 File Offset: 0x000DC410
	public void Init()
	{
		MonoBehaviour.print("creating canvas");
	}

	// Token: 0x04001D03 RID: 7427
	private List<SkrivaObject> texts = new List<SkrivaObject>();

	// Token: 0x04001D04 RID: 7428
	private static Skriva inst;

	// Token: 0x04001D05 RID: 7429
	public GameObject textPrefab;

	// Token: 0x04001D06 RID: 7430
	public Canvas canvas;
}
