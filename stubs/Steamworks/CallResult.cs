// Stand-in for Steamworks.NET's CallResult<T> (the real library is not available here).
// Waits for one call handle and hands its result to a delegate during SteamAPI.RunCallbacks.
namespace Steamworks
{
    public sealed class CallResult<T> : ICallResultTarget where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate func;
        ulong call;
        bool disposed;

        CallResult(APIDispatchDelegate func)
        {
            this.func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        // Watches hAPICall instead of any earlier handle; a non-null func replaces the current delegate.
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (disposed)
            {
                return;
            }

            if (func != null)
            {
                this.func = func;
            }

            call = hAPICall.m_Handle;
            SteamBackend.Watchers.Remove(this);
            if (call != 0)
            {
                SteamBackend.Watchers.Add(this);
            }
        }

        public void Dispose()
        {
            disposed = true;
            call = 0;
            func = null;
            SteamBackend.Watchers.Remove(this);
        }

        // A result of another type than T arrives as an I/O failure.
        void ICallResultTarget.Deliver(ulong call, object payload)
        {
            if (disposed || call != this.call)
            {
                return;
            }

            this.call = 0;
            SteamBackend.Watchers.Remove(this);
            var handler = func;
            if (handler == null)
            {
                return;
            }

            if (payload is T result)
            {
                handler(result, false);
            }
            else
            {
                handler(default(T), true);
            }
        }
    }
}
