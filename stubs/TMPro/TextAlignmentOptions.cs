// Stand-in for TextMesh Pro's alignment options (TextMesh Pro is not available here): where a
// text sits in its box. Only names matter here; nothing is laid out.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Top,
        Left,
        Center,
        Right,
        Bottom,
        BottomRight
    }
}
