/*
 * Gives a water body a random translucent tint and animates every child LineRenderer as a wobbling
 * closed outline. Start builds one Edge per line, storing its original points with one DoubleSine
 * per point. Each frame, Update moves every point around its stored spot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WaterVisuals : MonoBehaviour
{
    #region vars

    SpriteRenderer ren;

    /// <summary>
    /// Filled together in Start, so index j refers to the same line in both lists.
    /// </summary>
    List<LineRenderer> lines = new List<LineRenderer>();
    List<Edge> edges = new List<Edge>();

    class Edge
    {
        public LineRenderer line;
        public List<DoubleSine> dsines;
        public List<Vector2> positions;
        
        public Color color;
        
        public float width;

        public Edge(LineRenderer lr, Color color, float width)
        {
            this.width = width;

            line = lr;

            dsines = new List<DoubleSine>();
            positions = new List<Vector2>();

            // Points are captured once here; every Update rewrites them from these stored values.
            for (int i = 0; i < lr.positionCount; i++)
            {
                dsines.Add(new DoubleSine());
                positions.Add(lr.GetPosition(i));
            }

            line.startColor = line.endColor = color;
        }

        public void Update(Vector2 scale)
        {
            for (int i = 0; i < line.positionCount - 1; i++)
            {
                dsines[i].Update(Time.deltaTime * 0.5f);

                Vector2 d = dsines[i].Dir(0);

                // Divides the 0.25 wobble by the object's scale so it stays the same size on
                // stretched water; a zero scale component would divide by zero.
                d.x *= 1 / scale.x;
                d.y *= 1 / scale.y;

                line.SetPosition(i, positions[i] + d * 0.25f);
            }

            if(line.positionCount > 1)
            {
                // The last point copies the first to close the loop, which is why the loop above
                // stops one point early.
                line.SetPosition(line.positionCount - 1, line.GetPosition(0));

                // Width swings by ±0.25 around 0.75 of the base width.
                line.endWidth = line.startWidth = width * 0.75f + Mathf.Sin(dsines[0].sine1) * 0.25f;
            }
        }
    }

    #endregion vars

    #region posrot

    public Vector2 POS
    {
        get
        {
            return transform.position;
        }
        set
        {
            transform.position = value;
        }
    }

    public float ROT
    {
        get
        {
            return transform.rotation.eulerAngles.z;
        }
        set
        {
            transform.rotation = Quaternion.Euler(0, 0, value);
        }
    }

    #endregion posrot

    #region init

    // Start is called before the first frame update
    void Start()
    {
        ren = GetComponent<SpriteRenderer>();

        Color color = ColorScheme.RandomWaterColor(0.5f);
        color.a = 0.25f;
        ren.color = color;

        foreach (LineRenderer line in GetComponentsInChildren<LineRenderer>())
        {
            lines.Add(line);

            // Sorting order 750 gives vol 0.5, which means color RandomWaterColor(0.5) and base
            // width 0.75; order 1500 or higher caps vol at 1.
            float vol = Mathf.Clamp01(line.sortingOrder / 1500f);

            edges.Add(new Edge(line, ColorScheme.RandomWaterColor(vol), 1 - vol * 0.5f));
        }
    }

    #endregion init

    #region update

    // Update is called once per frame
    void Update()
    {
        for (int j = 0; j < lines.Count; j++)
        {
            edges[j].Update(transform.localScale);
        }
    }

    #endregion update
}
