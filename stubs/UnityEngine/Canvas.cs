// Stand-in for UnityEngine's Canvas (Unity isn't available here): the type only; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
