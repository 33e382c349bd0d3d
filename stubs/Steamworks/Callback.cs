// Stand-in for Steamworks.NET's Callback<T> (the real library is not available here).
// Receives every broadcast of type T that SteamAPI.RunCallbacks delivers.
namespace Steamworks
{
    public sealed class Callback<T> : ICallbackTarget where T : struct
    {
        public delegate void DispatchDelegate(T param);

        readonly DispatchDelegate func;

        Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            SteamBackend.Listeners.Add(callback);
            return callback;
        }

        void ICallbackTarget.Deliver(object payload)
        {
            if (payload is T param && func != null)
            {
                func(param);
            }
        }
    }
}
