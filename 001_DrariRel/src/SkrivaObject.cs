/*
 * Wraps a TextMeshProUGUI label placed in screen space from world coordinates, and each LateUpdate
 * hides, shows or resyncs it. A HUD label saves its color while GameSettings.SHOWHUD is off and
 * restores it afterwards, and every label blanks while a level loads. An optional shadow label,
 * created through Skriva, copies the text, alignment, wrapping, size and rotation with a small
 * offset. SetFontsize applies GameSettings.TEXT_SCALE. When a label would run past 1900 screen
 * units, it switches to auto sizing inside a box that ends there.
 */
using System;
using TMPro;
using UnityEngine;

public class SkrivaObject : MonoBehaviour
{
	public Vector2 POS
	{
		get
		{
			return base.transform.position;
		}
		set
		{
			this.SetPosition(value);
		}
	}

	public float ROT
	{
		get
		{
			return base.transform.rotation.eulerAngles.z;
		}
		set
		{
			base.transform.rotation = Quaternion.Euler(0f, 0f, value);
		}
	}

	public TextMeshProUGUI GUI
	{
		get
		{
			return this.gui;
		}
	}

	public string TEXT
	{
		get
		{
			return this.GUI.text;
		}
		set
		{
			this.GUI.text = value;
		}
	}

	public bool DESTROYWHENSCENESWITCHES
	{
		get
		{
			return this.destroyOnSceneSwitch;
		}
	}

	public void StayForever()
	{
		this.destroyOnSceneSwitch = false;
	}

	private void Awake()
	{
		this.gui = base.GetComponent<TextMeshProUGUI>();
		// The prefab's font size becomes the unscaled base size that Start and LateUpdate apply
		// again.
		this.fontsize = this.GUI.fontSize;
	}

	private void Start()
	{
		if (this.createShadow)
		{
			this.AddShadow();
		}
		this.SetFontsize(this.fontsize);
	}

	private void LateUpdate()
	{
		// An invisible label skips all other work, including HUD handling and shadow syncing.
		if (!this.visible)
		{
			if (this.shadow != null)
			{
				this.shadow.gui.color = Color.clear;
			}
			this.gui.color = Color.clear;
			return;
		}
		if (this.isHUD)
		{
			if (GameSettings.SHOWHUD)
			{
				if (this.hiding)
				{
					this.gui.color = this.colormem;
					this.hiding = false;
				}
			}
			else
			{
				// The color is saved only on the first hidden frame, so the clear color is never
				// stored as the one to restore.
				if (!this.hiding)
				{
					this.colormem = this.gui.color;
				}
				this.gui.color = Color.clear;
				if (this.shadow != null)
				{
					this.shadow.SetColor(Color.clear, true);
				}
				this.hiding = true;
			}
		}
		this.SetFontsize(this.fontsize);
		if (GameSettings.LOADINGLEVEL)
		{
			this.gui.color = Color.clear;
			if (this.shadow != null)
			{
				this.shadow.SetColor(Color.clear, true);
				return;
			}
		}
		else if (this.shadow != null)
		{
			this.shadow.TEXT = this.gui.text;
			// POS holds a screen position here and is converted back to world space, because the
			// shadow's POS setter expects world coordinates.
			Vector2 a = CameraBrain.CAM.ScreenToWorldPoint(this.POS);
			// The offset is 0.5% of the ortho size: an ortho size of 10 shifts the shadow 0.05
			// units down and left.
			this.shadow.POS = a - Vector2.one * (0.005f * CameraBrain.GetCurOrtho());
			Color textbg = ColorScheme.TEXTBG;
			textbg.a = this.gui.color.a;
			// The shadow takes the scheme's background color with the label's alpha, scaled
			// further by IntroOverlay.Z unless transcendIntro is set.
			this.shadow.SetColorA(textbg, !this.transcendIntro);
			this.shadow.SetAlignment(this.GUI.alignment);
			this.shadow.gui.enableWordWrapping = this.GUI.enableWordWrapping;
			this.shadow.gui.rectTransform.sizeDelta = this.GUI.rectTransform.sizeDelta;
			this.shadow.ROT = this.ROT;
		}
	}

	public float Fontsize()
	{
		return this.fontsize;
	}

	public void SetFontsize(float value)
	{
		float scaledSize = value * (this.useScaling ? GameSettings.TEXT_SCALE : 1f);
		// The size is reworked only when the scaled size differs by more than 0.1 from the applied
		// one, or, in auto-size mode, when the anchored x is more than 10 away from fontAutoPosX.
		if ((this.GUI.enableAutoSizing && (Mathf.Abs(this.scaledfontsize - scaledSize) > 0.1f || Mathf.Abs(this.fontAutoPosX - this.GUI.rectTransform.anchoredPosition.x) > 10f)) || (!this.GUI.enableAutoSizing && Mathf.Abs(this.GUI.fontSize - scaledSize) > 0.1f))
		{
			this.GUI.enableAutoSizing = false;
			this.GUI.fontSize = scaledSize;
			this.fontsize = value;
			this.scaledfontsize = scaledSize;
			this.GUI.ForceMeshUpdate(false);
			// Example: an anchored x of 1500 and a rendered width of 500 reach 2000, so auto
			// sizing starts in a box 400 wide and three scaled lines tall, with a minimum of half
			// the size.
			if (this.GUI.rectTransform.anchoredPosition.x + this.GUI.renderedWidth > 1900f)
			{
				this.GUI.fontSizeMax = scaledSize;
				this.GUI.fontSizeMin = scaledSize * 0.5f;
				this.GUI.enableAutoSizing = true;
				this.GUI.rectTransform.pivot = Vector2.zero;
				this.GUI.rectTransform.sizeDelta = new Vector2(1900f - this.GUI.rectTransform.anchoredPosition.x, scaledSize * 3f);
				this.GUI.ForceMeshUpdate(false);
			}
		}
		if (this.shadow != null)
		{
			// The shadow gets the unscaled value and the same scaling flag, so both end at the
			// same size.
			this.shadow.useScaling = this.useScaling;
			this.shadow.SetFontsize(value);
		}
	}

	private void SetPosition(Vector2 p)
	{
		if (this.cam == null)
		{
			this.cam = UnityEngine.Object.FindObjectOfType<Camera>();
		}
		if (this.cam != null)
		{
			Vector2 position = this.cam.WorldToScreenPoint(p);
			base.transform.position = position;
		}
	}

	public void SetColor(Color color, bool autoAlpha = true)
	{
		// The incoming alpha is dropped; alpha follows IntroOverlay.Z unless autoAlpha is off or
		// transcendIntro is set, and in those cases it is 1.
		this.gui.color = new Color(color.r, color.g, color.b, (autoAlpha && !this.transcendIntro) ? IntroOverlay.Z : 1f);
	}

	public void SetColorA(Color color, bool autoAlpha = true)
	{
		this.gui.color = new Color(color.r, color.g, color.b, color.a * ((autoAlpha && !this.transcendIntro) ? IntroOverlay.Z : 1f));
	}

	public void SetAlignment(TextAlignmentOptions alignment)
	{
		this.GUI.alignment = alignment;
	}

	public void AddShadow()
	{
		if (this.shadow == null)
		{
			this.shadow = Skriva.CreateText();
			// One sibling index earlier places the shadow before the label, so it is drawn
			// underneath.
			this.shadow.transform.SetSiblingIndex(base.transform.GetSiblingIndex() - 1);
			this.shadow.name = base.name + "_shadow";
		}
	}

	private void OnDestroy()
	{
		if (this.shadow != null)
		{
			// The shadow is a separate object under the canvas, so it must be destroyed along with
			// its label.
			UnityEngine.Object.Destroy(this.shadow.gameObject);
		}
	}

	public bool transcendIntro;

	public bool isHUD;

	public bool useScaling = true;

	public bool createShadow;

	private bool destroyOnSceneSwitch = true;

	public bool visible = true;

	private TextMeshProUGUI gui;

	private Camera cam;

	private float fontsize = 54f;

	private float scaledfontsize;

	private float fontAutoPosX;

	private bool hiding;

	private Color colormem;

	private SkrivaObject shadow;
}
