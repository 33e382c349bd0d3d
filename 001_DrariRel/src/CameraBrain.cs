/*
 * Drives a 2D orthographic camera through a single instance that Awake registers for the static
 * accessors. LateUpdate moves curpos, the position without shake, toward the followed agents,
 * decays the shake offset, and writes their sum to the transform. Update eases the orthographic
 * size toward orthoTarget and moves an audio listener object. Push and Shake feed shakeTarget and
 * shakeIntensity, which UpdateShake consumes on the next LateUpdate. MultiplayerMod scales shake,
 * push and aim reach down as more subjects are followed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraBrain : MonoBehaviour
{
    public bool doThings = true;
    public bool updateOrtho = true;
    private static CameraBrain inst;
    private Camera cam;
    /// <summary>
    /// FollowSubjects prunes null entries from this list, and Follow keeps duplicates out of it.
    /// </summary>
    public List<Agent> subjects = new List<Agent>();
    public GameObject listener;
    [Range(0f, 1f)]
    public float listenerDistance = 0.3f;
    public Vector2 shakeTarget;
    public Vector2 curShake;
    private float shakeIntensity;
    private float shakeDelay;
    private float orthoTarget;
    public Vector2 offset = Vector2.up * 5;
    private Vector2 curpos;
    public static CameraBrain INST
    {
        get
        {
            return inst;
        }
    }
    public static void SetPos(Vector2 pos)
    {
        // The shaken value goes to the transform, while the unshaken value is stored so that the
        // next LateUpdate continues from it.
        CameraBrain.POS = pos + inst.curShake;
        inst.curpos = pos;
    }
    public static void SetCurPos(Vector2 pos)
    {
        inst.curpos = pos;
    }
    public static Vector2 POS
    {
        get
        {
            if (inst == null || inst.transform == null)
            {
                return Vector2.zero;
            }
            return inst.transform.position;
        }
        set
        {
            if (inst == null || inst.transform == null)
            {
                return;
            }
            // The z value is pinned at -10 whatever the input, because a Vector2 carries no depth.
            inst.transform.position = new Vector3(value.x, value.y, -10f);
        }
    }
    public static Vector2 CUR_POS
    {
        get
        {
            if (inst == null || inst.transform == null)
            {
                return Vector2.zero;
            }
            return inst.curpos;
        }
    }
    public static Camera CAM
    {
        get
        {
            return inst.cam;
        }
    }
    public static Color BGC
    {
        get
        {
            // The alpha is forced to 1 whatever the stored background colour holds.
            return new Color(CameraBrain.CAM.backgroundColor.r, CameraBrain.CAM.backgroundColor.g, CameraBrain.CAM.backgroundColor.b, 1f);
        }
        set
        {
            CameraBrain.CAM.backgroundColor = value;
        }
    }
    public static Vector2 OFFSET
    {
        get
        {
            return inst.offset;
        }
        set
        {
            inst.offset = value;
        }
    }
    private void Awake()
    {
        inst = this;
        cam = GetComponent<Camera>();
        // Seeding curpos from the current transform keeps the first follow step from pulling
        // toward the origin.
        curpos = POS;
        orthoTarget = cam.orthographicSize;
    }
    private void Start()
    {
        curpos = POS;
        curShake = Vector2.zero;
        shakeTarget = Vector2.zero;
        
    }
    private void Update()
    {
        UpdateOrtho();
        Vector2 listenerPos = listener.transform.position;
        if (God.IKKS.Count == 1)
        {
            // The point two-thirds of the way from the camera to the single Ikk is the goal. For
            // example, with the camera at (0,0) and the Ikk at (9,0), the goal is about (6,0), and
            // the listener closes listenerDistance of its gap to it each frame.
            listenerPos = Vector2.Lerp(listenerPos, Vector2.Lerp(CameraBrain.POS, God.IKKS[0].POS, 0.666f), listenerDistance);
        }
        else
        {
            listenerPos = Vector2.Lerp(listenerPos, CameraBrain.POS, 0.3f);
        }
        listener.transform.position = listenerPos;
    }
    private void LateUpdate()
    {
        if (!this.doThings)
        {
            return;
        }
        FollowSubjects();
        UpdateShake();
        // The transform is only written when there are subjects, so with none the camera stays
        // wherever SetPos or other code last put it.
        if (subjects.Count > 0) {
            POS = curpos + curShake;
        }

    }
    private static float MultiplayerMod()
    {
        // The result is 1 divided by the subject count, with the count clamped to at least 1.
        // Three subjects give 1/3, and zero subjects give 1.
        return 1f / Mathf.Clamp(inst.subjects.Count, 1, 666);
    }
    public static Vector2 SHAKE_DIR
    {
        get
        {
            return inst.curShake;
        }
    }
    private void UpdateShake()
    {
        // While intensity is above 0.01, it falls by 3 per second, so an intensity of 1 lasts
        // about a third of a second. Every 0.065 s the target moves halfway toward
        // Uhh.RandomVector of twice the intensity.
        if (shakeIntensity > 0.01f)
        {
            shakeIntensity -= Time.deltaTime * 3f;
            shakeDelay -= Time.deltaTime;
            if (shakeDelay < 0f)
            {
                shakeDelay = 0.065f;
                shakeTarget = Vector2.Lerp(shakeTarget, Uhh.RandomVector(shakeIntensity * 2f), 0.5f);
            }
        }
        else
        {
            shakeTarget = Vector2.zero;
        }
        // curShake eases 22.5% per frame toward the target and is capped at length 3. The target
        // then decays 10% per frame toward zero, so pushes fade out.
        curShake = Vector2.Lerp(curShake, shakeTarget, 0.225f);
        float maxShake = 3f;
        if (this.curShake.magnitude > maxShake)
        {
            this.curShake = this.curShake.normalized * maxShake;
        }
        shakeTarget = Vector2.Lerp(shakeTarget, Vector2.zero, 0.1f);
    }
    public static void Push(Vector2 dir)
    {
        float maxPush = 3f;
        if (dir.magnitude > maxPush)
        {
            dir = dir.normalized * maxPush;
        }
        // The direction is capped at length 3, its y is divided by the aspect ratio, and it is
        // scaled by MultiplayerMod. For example, (0,4) at 16:9 becomes (0,3), then about (0,1.69),
        // and about (0,0.84) with two subjects.
        inst.shakeTarget += new Vector2(dir.x, dir.y / ScreenSizeRatio()) * MultiplayerMod();
    }
    public static void Shake(float intensity)
    {
        // The larger of the current and new intensity is kept, then multiplied by MultiplayerMod.
        inst.shakeIntensity = Mathf.Max(inst.shakeIntensity, intensity) * MultiplayerMod();
    }
    public static float GetOrthoTarget() {
        return inst.orthoTarget;
    }
    public static float GetCurOrtho()
    {
        return inst.cam.orthographicSize;
    }
    public static void SetOrthoTarget(float target)
    {
        inst.orthoTarget = target;
    }
    private void UpdateOrtho()
    {
        if (updateOrtho)
        {
            // Each frame closes 5% of the gap to orthoTarget while updateOrtho is set. SetOrtho
            // jumps immediately instead.
            CameraBrain.CAM.orthographicSize = Mathf.Lerp(CameraBrain.CAM.orthographicSize, orthoTarget, 0.05f);
        }
    }
    private void FollowSubjects()
    {
        int followedCount = 0;
        int playerCount = 0;
        float aimReach = 5f * MultiplayerMod();
        // Aim reach is widened by the aspect ratio on x and divided by OrthoRatio. With one
        // subject at size 18 and 16:9, the result is about (8.89,5).
        Vector2 aimRange = new Vector2(aimReach * ScreenSizeRatio(), aimReach) / OrthoRatio();
        float playerWeight = 1f;
        Vector2 targetPos = curpos;
        for (int i = 0; i < subjects.Count; i++) {
            if(subjects[i] == null)
            {
                // Stepping i back after the removal keeps the next element from being skipped.
                subjects.RemoveAt(i);
                i--;
                continue;
            }
            Agent ag = subjects[i];
            bool ignore = false;
            // Agents below the floor while falling floors are active, and dead Ikks, add no pull.
            if (CurrentLevel.FALLFLOORING && ag.POS.y < CurrentLevel.FLOOR)
            {
                ignore = true;
            }
            if (ag.IsIKK && ag.IKK.dead)
            {
                ignore = true;
            }
            if (!ignore)
            {
                Vector2 toSubject = curpos - ag.POS;
                Vector2 aimOffset = Vector2.zero;
                // Agents 1000 units or more from the camera are ignored.
                if (toSubject.magnitude < 1000f)
                {
                    if (ag.IsIKK)
                    {
                        playerCount++;
                        // From the second Ikk on, the weight drops to 0.333 and stays there for
                        // the rest of the loop.
                        if (playerCount > 1)
                        {
                            playerWeight = 0.333f;
                        }
                        // The aim offset shifts the follow point along the Ikk's aim direction,
                        // shared out over the number of Ikks.
                        float playerShare = 1f / God.IKKS.Count;
                        aimOffset.x += ag.IKK.AIMDIR.x * aimRange.x * playerShare * playerWeight;
                        aimOffset.y += ag.IKK.AIMDIR.y * aimRange.y * playerShare * playerWeight;
                    }
                    followedCount++;
                    float followSpeed = 25f;
                    float deadzoneX = 7f;
                    float deadzoneY = 4f;
                    float dx = ag.POS.x + aimOffset.x - curpos.x;
                    float dy = ag.POS.y + aimOffset.y - curpos.y;
                    if (ag.IKK)
                    {
                        followSpeed *= playerWeight;
                    }
                    else
                    {
                        followSpeed *= 0.333f;
                    }
                    if (subjects.Count > 1 && ag.OFFSCREEN)
                    {
                        followSpeed *= 0.5f;
                    }
                    // From the second Ikk on, an offscreen Ikk adds no pull at all.
                    if (!ag.IsIKK || playerCount < 2 || !ag.OFFSCREEN)
                    {
                        // Only the distance beyond the deadzone of 7 horizontally and 4 vertically
                        // pulls. For example, dx = 10 leaves 3, which times 0.016 s and a speed of
                        // 25 adds 1.2 to target x.
                        if (Mathf.Abs(dx) > deadzoneX)
                        {
                            dx -= Mathf.Sign(dx) * deadzoneX;
                            targetPos.x += dx * Time.deltaTime * followSpeed;
                        }
                        if (Mathf.Abs(dy) > deadzoneY)
                        {
                            dy -= Mathf.Sign(dy) * deadzoneY;
                            targetPos.y += dy * Time.deltaTime * followSpeed;
                        }
                    }
                }
            }
        }
        curpos = Vector2.Lerp(curpos, targetPos, 0.1f);
    }
    public static void ClearFollowing() {
        if (inst == null) {
            return;
        }
        if (inst.subjects == null)
        {
            return;
        }
        inst.subjects.Clear();
    }
    public static void ResetPlayerList()
    {
        ClearFollowing();
        // The list is rebuilt to hold exactly the current God.IKKS.
        for (int i = 0; i < God.IKKS.Count; i++)
        {
            inst.subjects.Add(God.IKKS[i]);
        }
    }
    public static void Follow(Agent subject)
    {
        if (!inst.subjects.Contains(subject))
        {
            inst.subjects.Add(subject);
        }
    }
    public static void Unfollow(Agent subject)
    {
        if (inst.subjects.Contains(subject))
        {
            inst.subjects.Remove(subject);
        }
    }
    public static float ScreenSizeRatio()
    {
        // The result is width divided by height, so 1920x1080 gives about 1.778.
        return (float)Screen.width / Screen.height;
    }
    public static float ResolutionRatio() {
        return (float)Screen.width / 1080;
    }
    public static float Ortho()
    {
        return CameraBrain.CAM.orthographicSize;
    }
    public static void SetOrtho(float size)
    {
        CameraBrain.CAM.orthographicSize = size;
    }
    public static float OrthoWidth()
    {
        return CameraBrain.CAM.orthographicSize * ScreenSizeRatio();
    }
    public static float OrthoRatio()
    {
        // This is the current size relative to 18. A size of 27 gives 1.5, which shrinks the aim
        // range by that factor.
        float startOrtho = 18f;
        return CameraBrain.CAM.orthographicSize / startOrtho;
    }
}
