// Stand-in for UnityEngine.UI.Graphic (Unity UI is not available here): the base of drawn UI
// elements, holding a colour and reaching the element's RectTransform. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        RectTransform rect;

        public Color color { get; set; } = Color.white;

        /// <summary>The RectTransform on the same GameObject, added on first use.</summary>
        public RectTransform rectTransform
        {
            get
            {
                if (!rect) rect = GetComponent<RectTransform>();
                if (!rect) rect = gameObject.AddComponent<RectTransform>();
                return rect;
            }
        }
    }
}
