/*
 * Serves as the base for storage modules. It schedules storage requests and tracks which of them
 * read or write, so IsBusy, IsLoading and IsSaving follow the queue and those sets. Scheduling a
 * request subscribes Update to the manager's per-frame event, and Update unsubscribes once the
 * queue is empty, so an idle module gets no frame calls. Subclasses must call base.OnInit before
 * scheduling, because it stores the manager and builds the queue. StorageRequest carries the path,
 * the access kind and the data, with UTF-8 helpers that convert between text and bytes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DrariRel
{
    public abstract class StorageModuleBase : IPlatformStorageModule
    {
        protected PlatformManager manager;

        private bool isAvailable;
        public bool Available
        {
            get { return isAvailable; }
            // Every assignment raises an event, even when the value does not change, so setting
            // true twice raises OnStorageAvailable twice.
            protected set
            {
                Debug.Log($"[Storage] Available: {value}");
                isAvailable = value;
                if (value)
                {
                    Platform.TriggerOnStorageAvailable();
                }
                else
                {
                    Platform.TriggerOnStorageUnavailable();
                }
            }
        }

        /// <summary>
        /// All three properties read fields that are set up in OnInit or when the object is
        /// created, and requestQueue is null until OnInit runs.
        /// </summary>
        public bool IsBusy { get { return requestQueue.Count > 0; } }
        public bool IsLoading { get { return readRequests.Count > 0; } }
        public bool IsSaving { get { return writeRequests.Count > 0; } }

        /// <summary>
        /// A HashSet records a request once, however many times it is added. A request whose access
        /// includes both Read and Write goes into both sets.
        /// </summary>
        protected HashSet<StorageRequest> readRequests = new HashSet<StorageRequest>();
        protected HashSet<StorageRequest> writeRequests = new HashSet<StorageRequest>();

        protected AsyncRequestScheduler<StorageRequest> requestQueue;

        public virtual void OnInit(PlatformManager manager)
        {
            this.manager = manager;

            requestQueue = new AsyncRequestScheduler<StorageRequest>();
            requestQueue.OnRequestScheduled += (request) => {
                if (request.Access.HasFlag(StorageRequestAccess.Read))
                {
                    readRequests.Add(request);
                }

                if (request.Access.HasFlag(StorageRequestAccess.Write))
                {
                    writeRequests.Add(request);
                }
            };
            requestQueue.OnRequestCompleted += OnRequestCompleted;
        }

        /// <summary>
        /// Overrides must call the base method, or finished requests stay in the sets and IsLoading
        /// or IsSaving stays true.
        /// </summary>
        protected virtual void OnRequestCompleted(StorageRequest request)
        {
            if (request.Access.HasFlag(StorageRequestAccess.Read))
            {
                readRequests.Remove(request);
            }

            if (request.Access.HasFlag(StorageRequestAccess.Write))
            {
                writeRequests.Remove(request);
            }
        }

        public virtual void Update()
        {
            requestQueue.Update();

            // Once the queue is empty the handler removes itself, and ScheduleRequest adds it back
            // for the next request.
            if (requestQueue.Count == 0)
            {
                manager.OnUpdate -= Update;
            }
        }

        protected void ScheduleRequest(StorageRequest request)
        {
            requestQueue.Schedule(request);
            // Removing first leaves exactly one subscription. Removing a handler that is not
            // subscribed does nothing, and without this step two schedules in a row would run
            // Update twice per frame.
            manager.OnUpdate -= Update;
            manager.OnUpdate += Update;
        }

        public virtual void OnPlatformDestroyed()
        {
            // Unsubscribes before AbortAll so that no frame update runs during or after the abort.
            manager.OnUpdate -= Update;
            requestQueue.AbortAll();
        }

        public abstract StorageRequest LoadBytes(string filename);
        public abstract StorageRequest LoadText(string filename);
        public abstract StorageRequest SaveBytes(string filename, byte[] data);
        public abstract StorageRequest SaveText(string filename, string text);
        public abstract StorageRequest Delete(string filename);
    }

    public abstract class StorageRequest : AsyncRequest, IDisposable
    {
        public string FilePath { get; protected set; }
        public byte[] Bytes { get; protected set; }
        public string Text { get; protected set; }
        public StorageRequestAccess Access { get; private set; }

        protected StorageRequest(string filePath, StorageRequestAccess access)
        {
            Access = access;
            FilePath = filePath;
        }

        /// <summary>
        /// Only drops references to the path and data; it does not change the request's state or
        /// touch any file.
        /// </summary>
        public void Dispose()
        {
            FilePath = null;
            Bytes = null;
            Text = null;
        }

        /// <summary>
        /// With convertToText, Text is the UTF-8 decoding of bytes, and a null array gives an empty
        /// Text.
        /// </summary>
        public void SetData(byte[] bytes, bool convertToText = false)
        {
            Bytes = bytes;

            if (convertToText)
            {
                Text = ConvertBytesToText(bytes);
            }
        }

        public void SetData(string text, bool convertToBytes = false)
        {
            Text = text;

            if (convertToBytes)
            {
                Bytes = ConvertTextToBytes(text);
            }
        }

        /// <summary>
        /// A null array returns an empty string instead of throwing.
        /// </summary>
        public static string ConvertBytesToText(byte[] utf8bytes)
        {
            if (utf8bytes == null)
            {
                return string.Empty;
            }

            return System.Text.Encoding.UTF8.GetString(utf8bytes);
        }

        /// <summary>
        /// A null string returns an empty array. Otherwise each character takes one to four bytes,
        /// so "é" becomes two.
        /// </summary>
        public static byte[] ConvertTextToBytes(string utf8text)
        {
            if (utf8text == null)
            {
                return new byte[0];
            }

            return System.Text.Encoding.UTF8.GetBytes(utf8text);
        }
    }
}
