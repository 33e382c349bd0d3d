// Stand-in for the Steam client behind Steamworks.NET (the real library is not available here).
// Holds the in-memory state: init flag, local user, app id, and the queue RunCallbacks drains.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    internal interface ICallResultTarget
    {
        void Deliver(ulong call, object payload);
    }

    internal interface ICallbackTarget
    {
        void Deliver(object payload);
    }

    internal static class SteamBackend
    {
        internal static bool Initialized;
        internal static uint AppId;
        // The one local user, created by the first Init: id is the individual-account base + 1.
        internal static ulong UserId;
        internal static string UserName;
        internal static readonly Dictionary<string, string> RichPresence = new Dictionary<string, string>(StringComparer.Ordinal);

        internal static readonly List<ICallResultTarget> Watchers = new List<ICallResultTarget>();
        internal static readonly List<ICallbackTarget> Listeners = new List<ICallbackTarget>();
        // Call 0 marks a broadcast for Callback<T>; nothing in the stand-in queues one (there is no overlay).
        static readonly List<(ulong Call, object Payload)> queue = new List<(ulong Call, object Payload)>();
        static ulong lastHandle;

        internal static void Init()
        {
            if (UserId == 0)
            {
                UserId = 76561197960265728UL + 1;
                UserName = Environment.UserName;
            }
            Initialized = true;
        }

        internal static void Shutdown()
        {
            Initialized = false;
            queue.Clear();
            Watchers.Clear();
        }

        internal static ulong NewHandle()
        {
            return ++lastHandle;
        }

        // Queues the result of a finished backend call; it reaches listeners at the next RunCallbacks.
        internal static SteamAPICall_t Complete(object payload)
        {
            ulong call = NewHandle();
            queue.Add((call, payload));
            return new SteamAPICall_t { m_Handle = call };
        }

        // Delivers what was queued before this call; anything queued by a handler waits for the next one.
        internal static void RunCallbacks()
        {
            var batch = queue.ToArray();
            queue.Clear();
            foreach (var item in batch)
            {
                if (!Initialized)
                {
                    return;
                }

                if (item.Call == 0)
                {
                    foreach (var listener in Listeners.ToArray())
                    {
                        listener.Deliver(item.Payload);
                    }
                }
                else
                {
                    foreach (var watcher in Watchers.ToArray())
                    {
                        watcher.Deliver(item.Call, item.Payload);
                    }
                }
            }
        }
    }
}
