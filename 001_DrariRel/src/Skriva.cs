/*
 * Creates UI text objects from a prefab under its canvas and tracks them as a scene singleton, so
 * that Reset can destroy the ones meant to go away on a scene switch. Awake also collects the
 * SkrivaObjects already in the scene, except those carrying a DittoMenuItem.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Skriva : MonoBehaviour
{
	private void Awake()
	{
		if (Skriva.inst == null)
		{
			Skriva.inst = this;
			this.canvas = base.GetComponentInChildren<Canvas>();
		}
		foreach (SkrivaObject text in UnityEngine.Object.FindObjectsOfType<SkrivaObject>())
		{
			if (text.gameObject.GetComponent<DittoMenuItem>() == null)
			{
				this.texts.Add(text);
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
		// Texts marked with StayForever survive, but the list is cleared anyway, so they are no
		// longer tracked.
		for (int i = 0; i < Skriva.inst.texts.Count; i++)
		{
			SkrivaObject text = Skriva.inst.texts[i];
			if (text != null && text.gameObject != null && text.DESTROYWHENSCENESWITCHES)
			{
				UnityEngine.Object.Destroy(text.gameObject);
			}
		}
		Skriva.inst.texts.Clear();
	}

	public static SkrivaObject CreateTextCentered()
	{
		SkrivaObject text = Skriva.CreateText();
		text.GUI.alignment = TextAlignmentOptions.Bottom;
		return text;
	}

	public static SkrivaObject CreateText()
	{
		if (Skriva.inst == null)
		{
			// Finds the instance lazily when CreateText runs before any Skriva has awakened.
			Skriva.inst = UnityEngine.Object.FindObjectOfType<Skriva>();
		}
		if (Skriva.inst.canvas == null)
		{
			Skriva.inst.Init();
		}
		GameObject textObject = UnityEngine.Object.Instantiate<GameObject>(Skriva.inst.textPrefab, Vector2.zero, Quaternion.identity);
		// Passing false keeps the prefab's local layout relative to the canvas instead of
		// preserving its world position.
		textObject.transform.SetParent(Skriva.inst.canvas.transform, false);
		SkrivaObject text = textObject.GetComponent<SkrivaObject>();
		Skriva.inst.texts.Add(text);
		return text;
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
