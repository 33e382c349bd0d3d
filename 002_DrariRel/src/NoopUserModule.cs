/*
 * Reports a user who is authenticated from the start, with ID zero, an empty name and key, and
 * IsSigningIn always false; the sign-in, sign-out and lifecycle calls do nothing.
 */
namespace DrariRel
{
    public class NoopUserModule : IPlatformUserModule
    {
        public bool Authenticated { get { return true; } }
        public ulong UserID { get { return 0; } }
        public string UserName { get { return string.Empty; } }
        public string PlatformKey { get { return string.Empty; } }
        public bool IsSigningIn { get { return false; } }

        public void OnInit(PlatformManager manager)
        {
        }

        public void OnPlatformDestroyed()
        {
        }

        public void RequestSignIn()
        {
        }

        public void RequestSignOut()
        {
        }
    }
}
