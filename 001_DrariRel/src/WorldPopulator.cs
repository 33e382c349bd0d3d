/*
 * Holds the level start and end objects and enemy prefab lists, split by placement and by a hard
 * set, all set in the Inspector, plus RandomFrom for picking one entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldPopulator : MonoBehaviour {
  //properties
  public GameObject levelStart;
  public GameObject levelEnd;

  public List<GameObject> groundEnemies = new List<GameObject>();
  public List<GameObject> airEnemies = new List<GameObject>();
  public List<GameObject> roofEnemies = new List<GameObject>();
  public List<GameObject> wallEnemies = new List<GameObject>();

  public List<GameObject> groundEnemiesHard = new List<GameObject>();
  public List<GameObject> airEnemiesHard = new List<GameObject>();
  public List<GameObject> roofEnemiesHard = new List<GameObject>();
  public List<GameObject> wallEnemiesHard = new List<GameObject>();

  void Start() {
  }

  void Update() {
    
  }

  public GameObject RandomFrom(List<GameObject> list) {
    // The int overload of Random.Range excludes the upper bound, so any index from 0 to Count − 1
    // can come back; an empty list throws.
    return list[Random.Range(0, list.Count)];
  }
}
