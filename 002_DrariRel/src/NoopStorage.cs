/*
 * Gives the storage interface a module in which every operation returns a request that has already
 * failed with "Storage not available." No file is read or written; the filename is only kept as
 * the request's FilePath. No request is passed to ScheduleRequest, so the base class's read and
 * write tracking stays empty.
 */
using UnityEngine;

namespace DrariRel
{
    public class NoopStorageModule : StorageModuleBase
    {
        public override StorageRequest Delete(string filename)
        {
            return new NoopStorageRequest(filename, StorageRequestAccess.None);
        }

        public override StorageRequest LoadBytes(string filename)
        {
            return new NoopStorageRequest(filename, StorageRequestAccess.None);
        }

        public override StorageRequest LoadText(string filename)
        {
            return new NoopStorageRequest(filename, StorageRequestAccess.None);
        }

        public override StorageRequest SaveBytes(string filename, byte[] data)
        {
            return new NoopStorageRequest(filename, StorageRequestAccess.None);
        }

        public override StorageRequest SaveText(string filename, string text)
        {
            return new NoopStorageRequest(filename, StorageRequestAccess.None);
        }
    }

    public class NoopStorageRequest : StorageRequest
    {
        public NoopStorageRequest(string filePath, StorageRequestAccess access) : base(filePath, access)
        {
            Fail("Storage not available.");
        }
    }
}
