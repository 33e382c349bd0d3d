/*
 * Moves a grounded agent back and forth through a small state machine: it waits, walks, turns when
 * the ground ends or a wall is ahead, then waits again with its facing flipped. It acts only while
 * the ResolverWalker reports ground and the agent is not stunned, and it works through the
 * resolver's friction, IS_MOVING, LOOKDIR and Move. SetDisabled parks it until SetEnabled returns
 * it to waiting.
 */
using UnityEngine;
//attach to agents to give them patrol abilities with custom functions
//should be executed after they have set horizontal velocities, but before velocities are resolved
public class Patrolling : MonoBehaviour {
  public float edgeDistance = 0.3f;
  public bool  turnAtWalls  = true;

  private enum PatrolState : int { walking, turning, waiting, disabled };
  private PatrolState pstate     = PatrolState.waiting;
  private float       turningTime = 0.75f;
  private float       waitingTime = 0.25f;

  Agent            agent;
  ResolverWalker   resolver;
  float            timer;
  float            targetfriction;

  public bool ISWALKING { get { return pstate == PatrolState.walking && resolver.GROUNDED; } }

  void Awake() { //replace start, patrolBehaviour exists somewhere before movingplatform and HAS to be instantiated before load, so we access everything here
    agent    = GetComponent<Agent>();
    resolver = GetComponent<ResolverWalker>();
    // It starts in waiting with a full wait, and the resolver's current friction is kept as the
    // value restored whenever the agent stands still or is stunned.
    timer = waitingTime;
    targetfriction = resolver.friction;
  }

  void Update() {
    if (!resolver.GROUNDED) return;
    if (agent.STUNNED) { resolver.friction = targetfriction;                    return; }

    if (pstate == PatrolState.waiting) {
      resolver.friction = targetfriction;
      resolver.IS_MOVING         = false;
      if (timer > 0) timer -= Time.deltaTime;
      else           pstate = PatrolState.walking;
    }
    if (pstate == PatrolState.turning) {
      resolver.friction = targetfriction;
      resolver.IS_MOVING         = false;
      if (timer > 0) timer -= Time.deltaTime;
      else {
        Wait();
        resolver.LOOKDIR *= -1;     //switch nose
      }
    }

    // This check runs after the other states, so a wait that has just ended starts walking in the
    // same frame.
    if (pstate == PatrolState.walking && resolver.GROUNDED) {
      Vector2 towardGround = -resolver.GROUNDNORMAL;
      Vector2 forward      = Uhh.Perp(towardGround) * resolver.LOOKDIR;
      float width = resolver.WIDTH + edgeDistance;

      // This probes from a point one body width plus edgeDistance ahead, straight down a little
      // past HEIGHT; no hit there means a ledge.
      bool noGroundInFront = !resolver.TouchingSomething(forward.normalized * width, towardGround * (resolver.HEIGHT + 0.333f));
      bool wallInFront     =  turnAtWalls && resolver.TouchingSomething(Vector2.zero, forward.normalized * width);

      if (noGroundInFront || wallInFront) {

        pstate = PatrolState.turning; 
        timer = turningTime;
      } else {
        resolver.Move(forward);
      }
    }
  }

  public void Wait() {
    pstate = PatrolState.waiting;
    timer = waitingTime;
  }

  public bool DISABLED { get { return pstate == PatrolState.disabled; } }
  public void SetDisabled() {
    pstate = PatrolState.disabled;
  }
  public void SetEnabled() {
    if (pstate == PatrolState.disabled) pstate = PatrolState.waiting;
  }
}
