/*
 * Spawns a bullet from the prefab turned along dir, gives it the sibling Gun and owner, and
 * excludes every agent in avoidList from its hits.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletShooter : MonoBehaviour {
	public GameObject prefab;
	public List<Agent> avoidList = new List<Agent>();
	Gun gun;

	void Awake() {
		gun = GetComponent<Gun>();
	}
	public Bullet Shoot(Agent owner, Vector2 pos, Vector2 dir) {
		var b = Instantiate(prefab, pos, Uhh.Rotation(dir)).GetComponent<Bullet>();
		b.GUN = gun;
		b.Setup(owner);
		foreach (var a in avoidList) b.DontHit(a);
		return b;
	}
}
