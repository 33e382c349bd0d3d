/*
 * Lights nearby tiles. After a start-up delay, it gathers the SolidVisuals whose colliders overlap
 * a circle around it, then calls LightUp on them with its colour, a strength that falls off with
 * distance, and the combo level. The overlap query reruns only when the light moves or
 * constantUpdater is set. Each frame touches only part of the cached list, and an off-screen light
 * skips 3 to 9 frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Uhh;

public class TileLight : MonoBehaviour {
  [Header("LightSource")]
  public float range = 6;
  public bool  dimmable       = true; //for bg lights
  private float currange;

  private Collider2D[] cols;
  public  Anim         anim; //animation -> color
  private SpriteRenderer ren; //renderer -> color

  private List<SolidVisuals> litSolids = new List<SolidVisuals>();

  private float dimtimer;
  private Agent agent;

  private Vector2 lastLightPos;
  public bool constantUpdater;
  private int frames;
  public Vector2 POS {
    get { return transform.position; }
    set { transform.position = value; }
  }
  
  public float ROT {
    get { return transform.rotation.eulerAngles.z; }
    set { transform.rotation = Quaternion.Euler(0, 0, value); }
  }

  void Start() {
    cols = new Collider2D[96];
    agent = GetComponent<Agent>();
    if (agent != null) anim = agent.ANIM;
    else {
      if (anim == null) anim   = GetComponent<Anim>();
      if (anim == null) anim   = GetComponentInChildren<Anim>();
    }

    ren     = GetComponent<SpriteRenderer>();
    currange = range;
    lastLightPos = God.NOWHERE;
    // The start-up delay and Dim share dimtimer; while it runs, Update does nothing.
    dimtimer     = 0.5f;
  }
  
  void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
    litSolids.Clear();
  }
  
  private int        frameSkip;
  
  void Update() {
    if (dimtimer > 0) {
      dimtimer -= Time.deltaTime;
      return;
    }

    Color color = Color.magenta;
    if (anim != null) color = anim.COLOR;
    else if (ren != null) color  = ren.color;
    if (frames > 0) {
      frames -= 1;
      return;
    }

    float targetRange = range;
    if (currange < targetRange) {
      currange += Time.deltaTime * 6;
    }
    else {
      currange -= Time.deltaTime * 6;
    }

    if (!Onscreen(POS, range + 1f)) {
      frames = Random.Range(3, 10);
      return;
    }
    
    float movedSqr =  0;
    if (!constantUpdater) movedSqr = (POS - lastLightPos).sqrMagnitude;
    
    // The query reruns once the light has moved more than √0.5 ≈ 0.71 units since the last query.
    if (constantUpdater || movedSqr > 0.5f) {
      //find all solids and tell them they are lit!
      litSolids.Clear();
      int hitCount = Physics2D.OverlapCircleNonAlloc(POS, currange, cols,
          (int) God.SOLIDMASK + (int) God.WATERMASK + (int) God.PLATFORMMASK + (int)God.LIGHTABLE);
      lastLightPos = POS;
      // Colliders without an enabled SolidVisuals add null entries, which are skipped below; only
      // the first 96 hits fit in cols.
      for (int i = 0; i < hitCount; i++)
        litSolids.Add(SolidVisuals.Find(cols[i].gameObject));
    }

    //COMBO
    float combo = God.COMBO.level;
    if (agent != null && agent.IsIKK) {
      combo = God.COMBO.level * 10f;
    }
    
    var litCount = litSolids.Count;
    // Steps by 2 from a start that cycles 0, 1, 2. With 5 solids the frames light 0,2,4, then 1,3,
    // then 2,4, so every solid is reached within two frames.
    for (int i = frameSkip; i < litCount; i+=2) {
      if (litSolids[i] != null && !litSolids[i].DEAD) {
        var distance = (litSolids[i].POS - POS).magnitude;
        // At distance 3 with range 6, the colour is blended 0.25 − 0.2 = 0.05 toward the
        // background and the strength is 0.5.
        litSolids[i].LightUp(POS, Color.Lerp(color, ColorScheme.BGC, Mathf.Clamp01((distance / currange * 0.5f) - 0.2f)), 
            1f - distance / currange, combo * 0.01f);
      }
    }

    ++frameSkip;

    if (frameSkip > 2)
      frameSkip = 0;
  }

  public void Dim() { //specifically for menu lights, back to normal after some time
    dimtimer = 1;
  }
}
