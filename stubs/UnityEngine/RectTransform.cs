// Stand-in for UnityEngine.RectTransform (Unity is not available here): a UI element's position,
// pivot and size. Here it is a component beside the Transform; its anchored position is the
// Transform's local x and y, since in Unity both are the same object.
namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition
        {
            get { return transform.localPosition; }
            set { transform.localPosition = new Vector3(value.x, value.y, transform.localPosition.z); }
        }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }
    }
}
