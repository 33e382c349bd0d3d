/*
 * Builds a manager whose social and storage modules fail every request at once and whose user
 * module reports a fixed, already authenticated user.
 */
namespace DrariRel
{
    public class NoopPlatformManager : PlatformManager
    {
        protected override IPlatformSocialModule CreateSocialModule()
        {
            return new NoopSocialModule();
        }

        protected override IPlatformStorageModule CreateStorageModule()
        {
            return new NoopStorageModule();
        }

        protected override IPlatformUserModule CreateUserModule()
        {
            return new NoopUserModule();
        }
    }
}
