/*
 * Runs a pay-to-continue sequence. It floats above the camera while PlayerDeathBrain.HAS_DEBT
 * holds, and a progress bar drains over time. Each coin reported by the agent's onPickedUpCoin
 * event adds 1/cost to the bar: a full bar triggers a respawn, an empty one triggers game over.
 * Appear sets up the bar and cost, PromiseMoney and PromiseNothing pause or punish the drain, and
 * Reset plays the exit effects. Update springs the object toward targetpos with a DoubleSine
 * wobble, and LateUpdate draws the remaining-coin count once PromiseMoney has set showCost.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CoinCollector : MonoBehaviour {
  /// <summary>
  /// timeSpeed scales the drain. PromiseMoney sets it to 0 and Update eases it back toward 1.
  /// countdownStep is the number of seconds a full bar takes to drain at speed 1. radius offsets
  /// particles from the centre.
  /// </summary>
  private float timeSpeed, radius = 3, countdownStep = 7.25f;
  private int coinsPickedUp;
  private Vector2 targetpos, vel;
  private Agent agent;
  private DoubleSine dsine;
  private ProgressBar bar;
  /// <summary>
  /// Set to 2 by pickups and EyesGlister, then counted down in Update; its value, clamped to 0..1,
  /// drives eye lightness.
  /// </summary>
  private float coinPromiseTimer;
  private SFXCell hold_sfx;

  private SkrivaObject text;
  private float textSize;
  private bool showCost;

  // Editor Settings
  public int cost = 10;
  public List<Anim> eyes = new List<Anim>();
  public List<ColorBrain> eyeColors = new List<ColorBrain>();

////////////////////////////////////////////////////////////////////////////////////////////////////
//  GS  ////////////////////////////////////////////////////////////////////////////////////////////

  public Vector2 POS { get { return transform.position; } set { transform.position = value; } }
  public float ROT { get { return transform.rotation.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0, 0, value); } }
  public Vector2 LOCPOS { get { return transform.localPosition; } set { transform.localPosition = value; } }
  public float LOCROT { get { return transform.localRotation.eulerAngles.z; } set { transform.localRotation = Quaternion.Euler(0, 0, value); } }
  public int COST { get { return cost; } }
  public Agent AGENT { get{ return agent; } }

////////////////////////////////////////////////////////////////////////////////////////////////////
//  EVENTS  ////////////////////////////////////////////////////////////////////////////////////////

  private void Awake(){
    agent = GetComponent<Agent>();
  }

  private void Start(){
    dsine = new DoubleSine();
    // Relies on agent having been fetched in Awake, which runs before Start.
    agent.onPickedUpCoin += PickUpCoin;
    
    agent.ANIM.AddAnim(6, 10, "dying");
    bar = GetComponentInChildren<ProgressBar>();
    foreach (Anim eye in eyes) {
      // Filled in the same order as eyes, so Update can pair each eye with its colour by index.
      eyeColors.Add(eye.GetComponent<ColorBrain>());
    }
  }

  private void Update(){
    dsine.Update(Time.deltaTime);

    float wither = 1;
    if (GameSettings.GAMEOVER) {
      wither = 0.2f;
    }

    // Spring toward the target: the target velocity is 8 times the gap, so a 1-unit gap gives 8
    // units/s, and the lerp smooths it each frame.
    Vector2 tarvel = (targetpos + dsine.Dir() * wither - POS) * 8;
    vel = Vector2.Lerp(vel, tarvel, 0.075f);
    POS += vel * Time.deltaTime;
    // wither cuts both the wobble and the tilt to 20% once the game is over.
    ROT = Mathf.LerpAngle(ROT, Mathf.Sin(dsine.sine1 * 1.231f) * 7 * wither, 0.1f);

    if (GameSettings.GAMEOVER || GameSettings.LOADINGLEVEL) {
      agent.ANIM.REN.sortingLayerName = "Default";
      return;
    }
    agent.ANIM.REN.sortingLayerName = "UI";

    // CONTINUE LOGIC
    if (PlayerDeathBrain.HAS_DEBT) {


      // Anims update
      for (int i = 0; i < eyes.Count; i++) {
        // Each eye's offset target is turned 180 degrees further than the previous eye's, so they
        // drift in opposite phases.
        eyes[i].offset = Vector2.Lerp(eyes[i].offset, dsine.Dir(i * 180f + 90) * 0.1f, 0.1f);
        eyeColors[i].lightness = Mathf.Clamp01(coinPromiseTimer);
      }
      coinPromiseTimer -= Time.deltaTime;




      // Update
      bar.value -= Time.deltaTime * timeSpeed / countdownStep;
      timeSpeed = Mathf.Lerp(timeSpeed, 1, 0.1f);
      SFXBrain.SetGlobalParam("continueCash", bar.value);

      // Position
      Vector2 offset = Vector2.up * 8f;
      targetpos = CameraBrain.POS + offset;

      // Death
      if (bar.value <= 0) {
        GameOver();
        return;
      }
    }else if (agent.ANIM.ANIM_DONE) {
      // Once not in debt and the animation is done, both target and position move to God.NOWHERE
      // so the spring does not pull it back.
      targetpos = POS = God.NOWHERE;
    }
  }

  private void LateUpdate() {
    if (!showCost)
      return;

    if (GameSettings.GAMEOVER || GameSettings.LOADINGLEVEL || !PlayerDeathBrain.HAS_DEBT) {
      if (text != null) {
        Destroy(text.gameObject);
      }
      return;
    }
    
    // Create text
    if (text == null) {
      text = Skriva.CreateText();
      text.SetAlignment(TMPro.TextAlignmentOptions.BottomRight);
      textSize = 38f;
      text.SetFontsize(textSize);
      text.POS = POS;
      return;
    }

    // Update text
    int displayCost = Mathf.RoundToInt(cost * bar.value);
    text.TEXT = "" + (cost - displayCost);
    text.POS = POS;
    text.ROT = ROT;
    // Below a third, below two thirds, and above: three colour bands track how full the bar is.
    if (bar.value < 0.333f) {
      text.SetColor(ColorScheme.BACKGROUND_COLOR);
    }else if (bar.value < 0.666f) {
      text.SetColor(ColorScheme.COIN);
    }else{
      text.SetColor(ColorScheme.BULLET);
    }
    text.SetFontsize(textSize);
    // Eases the size back to 38 after a pickup grows it by 1.1 or PromiseNothing shrinks it by
    // 0.9.
    textSize = Mathf.Lerp(textSize, 38, 0.1f);
  }

////////////////////////////////////////////////////////////////////////////////////////////////////
//  CONTINUE LOGIC  ////////////////////////////////////////////////////////////////////////////////

  public void PromiseMoney() {
    // Eyes are glisteny
    if (coinPromiseTimer < 1.25f) {
      EyesGlister();
    }

    // FX
    if (hold_sfx == null) {
      // Starts the hold sound only if none is playing; StopLoop clears it.
      hold_sfx = SFXBrain.Play("ui/continueMoneyHold", this);
    }
    agent.ANIM.SCALE *= 1.05f;

    // Update
    timeSpeed = 0;
    // Zeroing timeSpeed freezes the drain until Update eases it back.
    showCost = true;
  }

  public void PromiseNothing() {
    // FX
    bar.Shake();

    // A direct penalty of 0.05 of the bar; it can push the bar to zero, and Update then calls
    // GameOver.
    bar.value -= 0.05f;
    agent.ANIM.SCALE *= 0.95f;
    textSize *= 0.9f;

    foreach (Anim eye in eyes) {
      
    }
  }

  private void EyesGlister() {
    coinPromiseTimer = 2;
    foreach (Anim eye in eyes) {
      ParticleBrain.Bloop(eye.POS, eye.POS - POS, ColorScheme.COIN_PURE);
      eye.SCALE = Vector2.one * 1.25f;
      eye.TARSCALE = Vector2.one;
    }
  }

  /// <summary>
  /// Stops the hold sound and clears the reference, so PromiseMoney can start a new one.
  /// </summary>
  private void StopLoop() {
    if (hold_sfx != null) {
      hold_sfx.Stop();
      hold_sfx = null;
    }
  }

  private void GameOver() {
    // Guard so the game-over effects run only once.
    if (GameSettings.GAMEOVER)
      return;

    bar.hide = true;

    foreach (Anim eye in eyes) {
      ParticleBrain.Bloop(eye.POS, eye.POS - POS, eye.COLOR);
      eye.TARSCALE = Vector2.zero;
    }

    agent.COLORBRAIN.value = ColorBrain.Value.bullet;
    agent.ANIM.SCALE = Vector2.one * 1.25f;
    SFXBrain.Play("ui/continueCoinDead", this);
    GameSettings.GameOver();
    StopLoop();
  }

////////////////////////////////////////////////////////////////////////////////////////////////////
//  PICKUP  ////////////////////////////////////////////////////////////////////////////////////////

  private void PickUpCoin(Agent subject) {
    coinPromiseTimer = 2;
    textSize *= 1.1f;

    // Bar
    float speedup = 1 / (float)cost;
    bar.value += speedup;
    SFXBrain.SetGlobalParam("continueCash", bar.value);

    // Agent
    float wiggle = UnityEngine.Random.Range(-1f, 1f) * 0.35f * bar.value;
    agent.ANIM.SCALE = new Vector2(1 - wiggle, 1 + wiggle);
    ROT += UnityEngine.Random.Range(-1f, 1f) * 30f * bar.value;

    // Move
    Vector2 offset = (POS - subject.POS).normalized;
    vel += (offset + Uhh.RandomVector(0.25f)) * bar.value * 20f;

    coinsPickedUp ++;



    // FX
    bar.Shake();
    CameraBrain.Shake(bar.value * 1);
    ParticleBrain.Blood(POS - offset * radius, -offset * UnityEngine.Random.Range(10, 17.5f), Color.Lerp(agent.ANIM.COLOR, ColorScheme.SHADOW, 0.5f));
    ParticleBrain.Bloop(POS - offset * radius, -offset, Color.Lerp(ColorScheme.COIN, ColorScheme.SHADOW, 0.5f));

    // 0.999 rather than 1 tolerates rounding from summing many 1/cost steps.
    if (bar.value > 0.999f) {
      CameraBrain.Shake(2);
      CameraBrain.ResetPlayerList();
      PlayerDeathBrain.PrepareRespawn();
      bar.hide = true;
      SFXBrain.Play("ui/continueCoinRetry", this);
    }else{
      SFXBrain.Play("ui/continueCoinDead", this);
    }
  }

////////////////////////////////////////////////////////////////////////////////////////////////////
//  ADD/REMOVE  ////////////////////////////////////////////////////////////////////////////////////

  public void Reset() {

    // FX
    float ang = UnityEngine.Random.Range(0f, 360f);
    // Seven bursts spaced 360/7 degrees apart, each jittered by up to 25 degrees.
    for (int i = 0; i < 7; i ++) {
      Vector2 offs = Uhh.VectorFromAngle(ang + UnityEngine.Random.Range(-1f, 1f) * 25f);
      ParticleBrain.BossBlood(POS + offs * radius, offs * UnityEngine.Random.Range(15f, 25f), agent.ANIM.COLOR);
      ParticleBrain.CoinBling(POS + offs * radius, offs * UnityEngine.Random.Range(5f, 10f), ColorScheme.GEAR);
      ang += 360f / 7f;
    }

    // Resumes the music paused by AppearButDontCare.
    MusicBrain.SetPaused(false);
    agent.ANIM.Load("dying", false, false);
    bar.hide = true;

    foreach (Anim eye in eyes) {
      eye.TARSCALE = Vector2.zero;
      ParticleBrain.Dust(eye.POS, Vector2.zero, eye.COLOR);
    }

    StopLoop();
  }

  public void Appear() {
    AppearButDontCare();
    SFXBrain.Play("ui/continueCoinAppear", this);

    coinsPickedUp = 0;
    bar.hide = false;
    bar.value = 0.33f;
    // Example: 2 key ghosts and 3 deaths give 5+14+15=34, and the bar height becomes 1+1.7=2.7.
    cost = 5 + God.KEY_GHOSTS.Count * 7 + PlayerDeathBrain.DEATH_COUNTER * 5;
    bar.SIZE = new Vector2(bar.SIZE.x, 1 + cost * 0.05f);
    agent.COLORBRAIN.value = ColorBrain.Value.lantern;
    hold_sfx = SFXBrain.Play("ui/continueMoneyHold", this);
    SFXBrain.SetGlobalParam("continueCash", bar.value);
  }

  /// <summary>
  /// Shows the coin and pauses the music without touching cost or bar value, and leaves the bar
  /// hidden; Appear unhides it afterwards.
  /// </summary>
  public void AppearButDontCare() {
    agent.ANIM.Load("idle", true, true);

    agent.COLORBRAIN.value = ColorBrain.Value.enemybullet;
    agent.COLORBRAIN.UpdateColors();

    // Smoothly come into view
    Vector2 offset = Vector2.up * 8;
    targetpos = CameraBrain.POS + offset;
    // Snaps to the target, then gives an upward velocity of 10 so it overshoots and springs back.
    POS = targetpos;
    foreach (Anim eye in eyes) {
      eye.SCALE = Vector2.zero;
      eye.TARSCALE = Vector2.zero;
    }
    vel = Vector2.up * 10;

    // FX
    CameraBrain.Shake(2);
    float ang = UnityEngine.Random.Range(0f, 360f);
    for (int i = 0; i < 7; i ++) {
      Vector2 offs = Uhh.VectorFromAngle(ang + UnityEngine.Random.Range(-1f, 1f) * 25f);
      ParticleBrain.CoinBling(POS + offs * radius, offs * UnityEngine.Random.Range(5f, 10f), agent.ANIM.COLOR);
      ang += 360f / 7f;
    }

    bar.hide = true;
    MusicBrain.SetPaused(true);
  }
}
