/*
 * Animates one sucker on a parent BossTentacle. Each frame it eases its local position toward its
 * start point plus the tentacle's move direction scaled per axis, draws just above the tentacle
 * with a tinted fill layer, and follows the tentacle's lightness.
 */
using UnityEngine;

public class SuctionCup : MonoBehaviour
{
	private BossTentacle tentacle;
	private SpriteRenderer ren;
    private ColorBrain colorBrain;
    private Vector2 startpos;
	public Vector2 movement;
	public int index;
	public SpriteRenderer fill;

	public Vector2 POS
	{
		get => transform.position;
		set => transform.position = value;
	}

	public Vector2 LOCPOS
	{
		get => transform.localPosition;
		set => transform.localPosition = value;
	}

	public float ROT
	{
		get => transform.rotation.eulerAngles.z;
		set => transform.rotation = Quaternion.Euler(0, 0, value);
	}

	void Start()
	{
		tentacle = GetComponentInParent<BossTentacle>();
		ren = GetComponent<SpriteRenderer>();
        colorBrain = GetComponent<ColorBrain>();
        startpos = LOCPOS;
	}

	void Update()
	{
		float cupOffset = index * tentacle.cupOffset;
		float sine = tentacle.sine;
		Vector2 dir = tentacle.MOVE_DIR;
		// Even-indexed tentacles get the horizontal direction mirrored.
		if (tentacle.index % 2 == 0) dir.x *= -1;

		Vector2 modDir = new Vector2(dir.x * movement.x, dir.y * movement.y);

		// buggyMod from 0 to 1 scales the offset up to five times.
		modDir *= 1f + (tentacle.boss.buggyMod * 4f);

		// Moves a tenth of the remaining gap each frame, so the speed of the ease depends on frame
		// rate.
		LOCPOS = Vector2.Lerp(LOCPOS, startpos + modDir, 0.1f);

		ren.sortingOrder = tentacle.ANIM.SORTINGORDER + 1;
		fill.color = Color.Lerp(tentacle.ANIM.COLOR, ColorScheme.SHADOW, 0.25f);
		fill.sortingOrder = ren.sortingOrder + 1;

		// The fill shifts by 2.5% of the offset, up to six times that as buggyMod reaches 1.
		Vector2 deltaOffset = modDir * 0.025f * (1f + (tentacle.boss.buggyMod * 5f));
		fill.transform.localPosition = deltaOffset;

        colorBrain.lightness = 0.15f + tentacle.COLOR_BRAIN.lightness;

    }
}
