/*
 * Stores files on local disk under the storage root taken from Platform.Settings. Each public
 * operation builds a request that holds the combined path and its access kind, runs the
 * blank-filename check, and hands the request to the base class scheduler. The disk work itself
 * happens in each request's OnUpdate, which reads or writes the whole file in one call and turns
 * any exception into Fail.
 */
using System;
using System.IO;
using UnityEngine;

namespace DrariRel
{
    public class StandaloneStorage : StorageModuleBase
    {
        /// <summary>
        /// base.OnInit must run first, because it stores the manager and creates the queue. Setting
        /// Available then raises Platform's storage-available event, so listeners can start
        /// scheduling requests right away.
        /// </summary>
        public override void OnInit(PlatformManager manager)
        {
            base.OnInit(manager);
            Available = true;
        }

        public override StorageRequest LoadBytes(string filename)
        {
            StandaloneLoadStorageRequest request = new StandaloneLoadStorageRequest(GetFilePath(filename), StorageRequestAccess.Read, isText: false);

            // A blank name marks the request as failed, but the request is still scheduled and
            // returned, so the caller sees the failure through the request.
            AssertFilename(request, filename);

            ScheduleRequest(request);
            return request;
        }
        public override StorageRequest LoadText(string filename)
        {
            StandaloneLoadStorageRequest request = new StandaloneLoadStorageRequest(GetFilePath(filename), StorageRequestAccess.Read, isText: true);

            AssertFilename(request, filename);

            ScheduleRequest(request);
            return request;
        }

        public override StorageRequest SaveBytes(string filename, byte[] data)
        {
            StandaloneSaveStorageRequest request = new StandaloneSaveStorageRequest(GetFilePath(filename), StorageRequestAccess.Write, false);
            request.SetData(data);

            AssertFilename(request, filename);

            ScheduleRequest(request);
            return request;
        }

        public override StorageRequest SaveText(string filename, string text)
        {
            StandaloneSaveStorageRequest request = new StandaloneSaveStorageRequest(GetFilePath(filename), StorageRequestAccess.Write, true);
            // Passing true makes Bytes hold the UTF-8 form right away. OnUpdate encodes Text again
            // before writing, so the saved bytes always match Text.
            request.SetData(text, true);

            AssertFilename(request, filename);

            ScheduleRequest(request);
            return request;
        }

        public override StorageRequest Delete(string filename)
        {
            StandaloneDeleteStorageRequest request = new StandaloneDeleteStorageRequest(GetFilePath(filename), StorageRequestAccess.Write);

            AssertFilename(request, filename);

            ScheduleRequest(request);
            return request;
        }

        /// <summary>
        /// Blank means null, empty or only whitespace, such as "   ". Such a name fails the request
        /// with an ArgumentException and returns false.
        /// </summary>
        private bool AssertFilename(StorageRequest request, string filename)
        {
            if (string.IsNullOrWhiteSpace(filename))
            {
                request.Fail(new ArgumentException("filename is a zero-length string or contains only white space.", nameof(filename)));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Throws instead of failing a request because no request exists yet. If filename is itself
        /// a rooted path, Path.Combine returns it unchanged and drops the storage root.
        /// </summary>
        private string GetFilePath(string filename)
        {
            if (Platform.Settings == null)
                throw new Exception("Platform not initialized.");
            return Path.Combine(Platform.Settings.Standalone.StorageRoot.Path(), filename);
        }
    }

    public class StandaloneLoadStorageRequest : StorageRequest
    {
        protected bool isText;

        public StandaloneLoadStorageRequest(string filePath, StorageRequestAccess access, bool isText) : base(filePath, access)
        {
            this.isText = isText;
        }

        /// <summary>
        /// File.ReadAllBytes throws on a missing file or an I/O error, and catch turns that into
        /// Fail(e). For text, Bytes is kept as well. The UTF-8 decode keeps a leading byte-order
        /// mark as a character.
        /// </summary>
        protected override void OnUpdate()
        {
            try
            {
                Bytes = File.ReadAllBytes(FilePath);

                if (isText)
                {
                    Text = ConvertBytesToText(Bytes);
                }

                Success();
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }
    }

    public class StandaloneSaveStorageRequest : StorageRequest
    {
        protected bool isText;

        public StandaloneSaveStorageRequest(string filePath, StorageRequestAccess access, bool isText) : base(filePath, access)
        {
            this.isText = isText;
        }
        /// <summary>
        /// File.WriteAllBytes creates the file or overwrites it but does not create folders, so a
        /// missing directory throws and fails the request. A null Bytes array also throws.
        /// </summary>
        protected override void OnUpdate()
        {
            try
            {
                if (isText)
                {
                    Bytes = ConvertTextToBytes(Text);
                }

                File.WriteAllBytes(FilePath, Bytes);
                Success();
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }
    }
}
