// Stand-in for UnityEngine's Renderer, SpriteRenderer and LineRenderer (Unity isn't available here):
// they hold what the game sets on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        List<Vector3> positions = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;

        /// <summary>Growing adds points at the origin; shrinking drops the last ones.</summary>
        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                int n = Mathf.Max(0, value);
                if (n < positions.Count) positions.RemoveRange(n, positions.Count - n);
                while (positions.Count < n) positions.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Count) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index >= 0 && index < positions.Count) return positions[index];
            Debug.LogError("LineRenderer.GetPosition index out of bounds!");
            return Vector3.zero;
        }

        /// <summary>Sets the first positionCount points, as in Unity: set positionCount first.</summary>
        public void SetPositions(Vector3[] values)
        {
            int n = Mathf.Min(values.Length, positions.Count);
            for (int i = 0; i < n; i++) positions[i] = values[i];
        }
    }
}
