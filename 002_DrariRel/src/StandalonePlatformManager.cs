/*
 * Chooses the modules for desktop builds: real file storage through StandaloneStorage, plus the
 * user module with a fixed user and the social module that fails every request.
 */
using UnityEngine;

namespace DrariRel
{
    public class StandalonePlatformManager : PlatformManager
    {
        protected override IPlatformUserModule CreateUserModule()
        {
            return new NoopUserModule();
        }

        protected override IPlatformStorageModule CreateStorageModule()
        {
            return new StandaloneStorage();
        }

        protected override IPlatformSocialModule CreateSocialModule()
        {
            return new NoopSocialModule();
        }
    }
}
