// Stand-in for UnityEngine.KeyCode (Unity is not available here): the keys the game and the host
// name, as a plain enum.
namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace,
        Alpha1, Alpha2, Alpha3,
        E, F, G, H, J, K, L, P, Q, R, T, U, Y,
    }
}
