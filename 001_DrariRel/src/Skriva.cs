using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Skriva : MonoBehaviour
{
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

	private void Update()
	{
	}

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

	public static SkrivaObject CreateTextCentered()
	{
		SkrivaObject skrivaObject = Skriva.CreateText();
		skrivaObject.GUI.alignment = TextAlignmentOptions.Bottom;
		return skrivaObject;
	}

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

	public void Init()
	{
		MonoBehaviour.print("creating canvas");
	}

	private List<SkrivaObject> texts = new List<SkrivaObject>();

	private static Skriva inst;

	public GameObject textPrefab;

	public Canvas canvas;
}
