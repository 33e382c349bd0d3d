using System;
using TMPro;
using UnityEngine;

// Token: 0x0200044C RID: 1100
public class SkrivaObject : MonoBehaviour
{
	// Token: 0x1700024A RID: 586
	// (get) Token: 0x06001DB2 RID: 7602 RVA: 0x000DE6A8 File Offset: 0x000DC8A8
	// (set) Token: 0x06001DB3 RID: 7603 RVA: 0x000DE6B5 File Offset: 0x000DC8B5
	public Vector2 POS
	{
		get
		{
			// Gives the screen-space transform position; the setter instead takes a world point
			// and converts it.
			return base.transform.position;
		}
		set
		{
			this.SetPosition(value);
		}
	}

	// Token: 0x1700024B RID: 587
	// (get) Token: 0x06001DB4 RID: 7604 RVA: 0x000DE6BE File Offset: 0x000DC8BE
	// (set) Token: 0x06001DB5 RID: 7605 RVA: 0x000DE6D5 File Offset: 0x000DC8D5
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

	// Token: 0x1700024C RID: 588
	// (get) Token: 0x06001DB6 RID: 7606 RVA: 0x000DE6ED File Offset: 0x000DC8ED
	public TextMeshProUGUI GUI
	{
		get
		{
			return this.gui;
		}
	}

	// Token: 0x1700024D RID: 589
	// (get) Token: 0x06001DB7 RID: 7607 RVA: 0x000DE6F5 File Offset: 0x000DC8F5
	// (set) Token: 0x06001DB8 RID: 7608 RVA: 0x000DE707 File Offset: 0x000DC907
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

	// Token: 0x1700024E RID: 590
	// (get) Token: 0x06001DB9 RID: 7609 RVA: 0x000DE715 File Offset: 0x000DC915
	public bool DESTROYWHENSCENESWITCHES
	{
		get
		{
			return this.destroyOnSceneSwitch;
		}
	}

	// Token: 0x06001DBA RID: 7610 RVA: 0x000DE71D File Offset: 0x000DC91D
	public void StayForever()
	{
		this.destroyOnSceneSwitch = false;
	}

	// Token: 0x06001DBB RID: 7611 RVA: 0x000DE726 File Offset: 0x000DC926
	private void Awake()
	{
		this.gui = base.GetComponent<TextMeshProUGUI>();
		// Takes the prefab's font size as the unscaled base that Start and LateUpdate reapply.
		this.fontsize = (float)this.GUI.fontSize;
	}

	// Token: 0x06001DBC RID: 7612 RVA: 0x000DE745 File Offset: 0x000DC945
	private void Start()
	{
		if (this.createShadow)
		{
			this.AddShadow();
		}
		this.SetFontsize(this.fontsize);
	}

	// Token: 0x06001DBD RID: 7613 RVA: 0x000DE764 File Offset: 0x000DC964
	private void LateUpdate()
	{
		if (!this.visible)
		{
			if (this.shadow != null)
			{
				// Hidden text stays active but fully transparent, shadow included.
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
					// Restores the colour saved when the HUD was turned off; saving only on the
					// first hidden frame keeps the clear colour from overwriting it.
					this.gui.color = this.colormem;
					this.hiding = false;
				}
			}
			else
			{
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
				// While loading, a shadowed text stops here; one without a shadow still runs
				// nothing more, since the else branch is skipped.
				return;
			}
		}
		else if (this.shadow != null)
		{
			this.shadow.TEXT = this.gui.text;
			// The shadow setter wants a world point, so this screen position is turned back into
			// world space before offsetting it.
			Vector2 a = CameraBrain.CAM.ScreenToWorldPoint(this.POS);
			// The offset scales with camera zoom so it stays the same size on screen.
			this.shadow.POS = a - Vector2.one * (0.005f * CameraBrain.GetCurOrtho());
			Color textbg = ColorScheme.TEXTBG;
			textbg.a = this.gui.color.a;
			// Shadow alpha follows the text's alpha, faded by the intro overlay unless this text
			// is exempt.
			this.shadow.SetColorA(textbg, !this.transcendIntro);
			this.shadow.SetAlignment(this.GUI.alignment);
			this.shadow.gui.enableWordWrapping = this.GUI.enableWordWrapping;
			this.shadow.gui.rectTransform.sizeDelta = this.GUI.rectTransform.sizeDelta;
			this.shadow.ROT = this.ROT;
		}
	}

	// Token: 0x06001DBE RID: 7614 RVA: 0x000DE95F File Offset: 0x000DCB5F
	public float Fontsize()
	{
		return this.fontsize;
	}

	// Token: 0x06001DBF RID: 7615 RVA: 0x000DE968 File Offset: 0x000DCB68
	public void SetFontsize(float value)
	{
		// Global text scale applies unless turned off, e.g. 54 at scale 1.5 gives 81.
		float num = value * (this.useScaling ? GameSettings.TEXT_SCALE : 1f);
		// Reapplies only when the size changed by more than 0.1 or, in auto-size mode, the label
		// moved over 10 px, since this runs every frame and forces a mesh rebuild.
		if ((this.GUI.enableAutoSizing && (Mathf.Abs(this.scaledfontsize - num) > 0.1f || Mathf.Abs(this.fontAutoPosX - this.GUI.rectTransform.anchoredPosition.x) > 10f)) || (!this.GUI.enableAutoSizing && Mathf.Abs((float)this.GUI.fontSize - num) > 0.1f))
		{
			this.GUI.enableAutoSizing = false;
			this.GUI.fontSize = num;
			this.fontsize = value;
			this.scaledfontsize = num;
			this.GUI.ForceMeshUpdate(false);
			// Text running past x = 1900 switches to auto-sizing inside a box ending at 1900,
			// shrinking to at most half size, three lines tall.
			if (this.GUI.rectTransform.anchoredPosition.x + this.GUI.renderedWidth > 1900f)
			{
				this.GUI.fontSizeMax = num;
				this.GUI.fontSizeMin = num * 0.5f;
				this.GUI.enableAutoSizing = true;
				this.GUI.rectTransform.pivot = Vector2.zero;
				this.GUI.rectTransform.sizeDelta = new Vector2(1900f - this.GUI.rectTransform.anchoredPosition.x, num * 3f);
				this.GUI.ForceMeshUpdate(false);
			}
		}
		if (this.shadow != null)
		{
			this.shadow.useScaling = this.useScaling;
			// Passes the unscaled value on so the shadow applies the same scaling itself.
			this.shadow.SetFontsize(value);
		}
	}

	// Token: 0x06001DC0 RID: 7616 RVA: 0x000DEB2C File Offset: 0x000DCD2C
	private void SetPosition(Vector2 p)
	{
		if (this.cam == null)
		{
			// Caches the first camera found; with none the position stays unchanged.
			this.cam = UnityEngine.Object.FindObjectOfType<Camera>();
		}
		if (this.cam != null)
		{
			Vector2 position = this.cam.WorldToScreenPoint(p);
			base.transform.position = position;
		}
	}

	// Token: 0x06001DC1 RID: 7617 RVA: 0x000DEB80 File Offset: 0x000DCD80
	public void SetColor(Color color, bool autoAlpha = true)
	{
		// With autoAlpha the alpha comes only from the intro overlay and the given alpha is
		// ignored; SetColorA multiplies them instead.
		this.gui.color = new Color(color.r, color.g, color.b, (autoAlpha && !this.transcendIntro) ? IntroOverlay.Z : 1f);
	}

	// Token: 0x06001DC2 RID: 7618 RVA: 0x000DEBCC File Offset: 0x000DCDCC
	public void SetColorA(Color color, bool autoAlpha = true)
	{
		this.gui.color = new Color(color.r, color.g, color.b, color.a * ((autoAlpha && !this.transcendIntro) ? IntroOverlay.Z : 1f));
	}

	// Token: 0x06001DC3 RID: 7619 RVA: 0x000DEC21 File Offset: 0x000DCE21
	public void SetAlignment(TextAlignmentOptions aligntment)
	{
		this.GUI.alignment = aligntment;
	}

	// Token: 0x06001DC4 RID: 7620 RVA: 0x000DEC30 File Offset: 0x000DCE30
	public void AddShadow()
	{
		if (this.shadow == null)
		{
			this.shadow = Skriva.CreateText();
			// Putting the shadow just before this text in the hierarchy makes it draw underneath.
			this.shadow.transform.SetSiblingIndex(base.transform.GetSiblingIndex() - 1);
			this.shadow.name = base.name + "_shadow";
		}
	}

	// Token: 0x06001DC5 RID: 7621 RVA: 0x000DEC8B File Offset: 0x000DCE8B
	private void OnDestroy()
	{
		// The shadow is a separate canvas child, so it must be destroyed along with its owner.
		if (this.shadow != null)
		{
			UnityEngine.Object.Destroy(this.shadow.gameObject);
		}
	}

	// Token: 0x04001D14 RID: 7444
	public bool transcendIntro;

	// Token: 0x04001D15 RID: 7445
	public bool isHUD;

	// Token: 0x04001D16 RID: 7446
	public bool useScaling = true;

	// Token: 0x04001D17 RID: 7447
	public bool createShadow;

	// Token: 0x04001D18 RID: 7448
	private bool destroyOnSceneSwitch = true;

	// Token: 0x04001D19 RID: 7449
	public bool visible = true;

	// Token: 0x04001D1A RID: 7450
	private TextMeshProUGUI gui;

	// Token: 0x04001D1B RID: 7451
	private Camera cam;

	// Token: 0x04001D1C RID: 7452
	private float fontsize = 54f;

	// Token: 0x04001D1D RID: 7453
	private float scaledfontsize;

	// Token: 0x04001D1E RID: 7454
	private float fontAutoPosX;

	// Token: 0x04001D1F RID: 7455
	private bool hiding;

	// Token: 0x04001D20 RID: 7456
	private Color colormem;

	// Token: 0x04001D21 RID: 7457
	private SkrivaObject shadow;
}
