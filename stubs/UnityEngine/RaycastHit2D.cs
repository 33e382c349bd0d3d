// Stand-in for UnityEngine's RaycastHit2D (Unity isn't available here): what a Physics2D ray found;
// it converts to true when something was hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            this.fraction = fraction;
        }

        public Collider2D collider { get; }
        public Vector2 point { get; }
        public Vector2 normal { get; }
        public float distance { get; }
        public float fraction { get; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
}
