// Stand-in for Steamworks.NET's Packsize and DllCheck (the real library is not available here).
// There is no native steam_api binary to mismatch, so both checks pass.
namespace Steamworks
{
    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }
}
