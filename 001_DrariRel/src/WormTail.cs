using System.Collections.Generic;
using UnityEngine;
//attach to gameObject with Line renderer -> immediately use effect :D
public class WormTail : MonoBehaviour {
  /// <summary>
  /// When false, the owner must call UpdateTail itself.
  /// </summary>
  public bool autoUpdate = true; //unity updates line renderer every end of update, if it is connected elsewhere consider this

  private LineRenderer          line;
  private List<Vector3> points = new List<Vector3>();
  public  Vector2       vel;
  private int           n     = 0;
  private bool          reset = false;

  /* PROPERTIES */
  public Vector2 POS {
    get { return transform.position; }
    set { transform.position = value; }
  }
  public float ROT {
    get { return transform.rotation.eulerAngles.z; }
    set { transform.rotation = Quaternion.Euler(0, 0, value); }
  }

  public Vector2 LOCPOS {
    get { return transform.localPosition; }
    set { transform.localPosition = value; }
  }
  public float LOCROT {
    get { return transform.localRotation.eulerAngles.z; }
    set { transform.localRotation = Quaternion.Euler(0, 0, value); }
  }

  // Use this for initialization
  void Start() {
    line = GetComponent<LineRenderer>();
    n    = line.positionCount;
    // All points start at the current position so the trail begins collapsed.
    for (int i = 0; i < n; ++i) points.Add(POS);
  }

  // Update is called once per frame
  void FixedUpdate() {
    if (autoUpdate) UpdateTail();
  }
  
  public void SetColor(Color color) {
    line.startColor = line.endColor = color;
  }

  public void UpdateTail() {
    // After ResetTail the trail collapses onto the current position before shifting.
    if (reset) {
      points.Clear();
      for (int i = 0; i < n; ++i) points.Add(POS);
    }
    // Drops the oldest point and appends the newest, keeping the count equal to the line's
    // positionCount.
    points.RemoveAt(0);
    points.Add(POS);
    line.SetPositions(points.ToArray());
    reset = false;
  }

  public void ResetTail() {
    reset = true;
    // Hidden until SetColor is called again.
    line.startColor = line.endColor = Color.clear;
  }
}
