/*
 * Adds nothing of its own, so it takes every module choice from StandalonePlatformManager.
 */
namespace DrariRel
{
    public class GogPlatformManager : StandalonePlatformManager
    {
    }
}
