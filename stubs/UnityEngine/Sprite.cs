// Stand-in for UnityEngine's Sprite (Unity isn't available here): a blank, named placeholder, as
// the art is missing.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite() { }

        public Sprite(string name) { this.name = name; }
    }
}
