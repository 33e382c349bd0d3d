using System;
using System.Collections.Generic;

namespace DrariRel
{
    /// <summary>
    /// Runs requests one at a time in the order they were scheduled: Update starts the oldest,
    /// updates it until it completes, then moves on to the next in the same frame.
    /// </summary>
    public class AsyncRequestScheduler<T> where T : AsyncRequest
    {
        private readonly List<T> queue = new List<T>();

        public event Action<T> OnRequestScheduled;
        public event Action<T> OnRequestCompleted;

        public int Count => queue.Count;

        public void Schedule(T request)
        {
            queue.Add(request);
            OnRequestScheduled?.Invoke(request);
        }

        public void Update()
        {
            while (queue.Count > 0)
            {
                T request = queue[0];

                if (!request.IsStarted && !request.IsCompleted)
                    request.Start();

                if (!request.IsCompleted)
                    request.Update();

                if (!request.IsCompleted)
                    return;

                queue.RemoveAt(0);
                OnRequestCompleted?.Invoke(request);
            }
        }

        public void AbortAll()
        {
            T[] aborted = queue.ToArray();
            queue.Clear();

            foreach (T request in aborted)
            {
                request.Fail("Aborted.");
                OnRequestCompleted?.Invoke(request);
            }
        }
    }
}
