/*
 * While picked up, checks every 0.75 seconds for a SallySkele in the scene and, once it is within
 * 9 units of the owner, hands itself over: the skele gets the baby at the backpack position, the
 * backpack drops this upgrade and the object is destroyed.
 */
using UnityEngine;

public class SallyBabyUpgrade : Upgrade
{
	private SallySkele skele;

	private float lookDelay;

	private int bloopTimer;

	public Vector2 POS
	{
		get
		{
			return base.transform.position;
		}
		set
		{
			base.transform.position = value;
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

	public Vector2 LOCPOS
	{
		get
		{
			return base.transform.localPosition;
		}
		set
		{
			base.transform.localPosition = value;
		}
	}

	public float LOCROT
	{
		get
		{
			return base.transform.localRotation.eulerAngles.z;
		}
		set
		{
			base.transform.localRotation = Quaternion.Euler(0f, 0f, value);
		}
	}

	public override void Init()
	{
		base.Init();
	}

	public override void Draw()
	{
		if (!PICKEDUP)
		{
			return;
		}
		lookDelay -= Time.deltaTime;
		if (!(lookDelay > 0f))
		{
			lookDelay = 0.75f;
			if (skele == null)
			{
				// A tick that finds the skele does no distance check; that waits for the next
				// tick.
				skele = Object.FindObjectOfType<SallySkele>();
				return;
			}
			// Draws attention to the GUI every fourth tick, about every 3 seconds.
			bloopTimer++;
			if (bloopTimer > 3)
			{
				bloopTimer = 0;
				DrawAttentionToGUI();
			}
			if ((skele.POS - OWNER.POS).magnitude < 9f)
			{
				HandOverBaby();
			}
		}
	}

	private void HandOverBaby()
	{
		skele.GiveBaby(OWNER.BACKPACK.POS);
		OWNER.BACKPACK.DropUpgrade(this);
		Object.Destroy(base.gameObject);
	}
}
