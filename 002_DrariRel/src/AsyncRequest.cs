/*
 * Runs a subclass's work as a flagged state machine. Start sets Started and records the unscaled
 * start time, so it must come before Update, which checks the timeout before each OnUpdate.
 * Success and Fail both go through Complete, which finishes the request once, calls OnCompleted
 * and then runs the queued continuations.
 */
using System;
using UnityEngine;

namespace DrariRel
{
    /// <summary>
    /// An operation that a scheduler starts and then updates every frame until it ends in Success or
    /// Fail, or until Timeout seconds (unscaled; 0 for none) pass. Continuations run once, on
    /// either outcome.
    /// </summary>
    public abstract class AsyncRequest
    {
        private Action continuations;
        private float startTime;

        public AsyncRequestState State { get; private set; }
        public float Timeout { get; protected set; }
        public string Error { get; private set; }

        public bool IsStarted => State.HasFlag(AsyncRequestState.Started);
        public bool IsSuccess => State.HasFlag(AsyncRequestState.Success);
        public bool IsFail => State.HasFlag(AsyncRequestState.Fail);
        public bool IsCompleted => IsSuccess || IsFail;

        public void ContinueWith(Action continuation)
        {
            // A completed request runs the continuation at once; otherwise it joins the multicast
            // delegate that Complete fires.
            if (IsCompleted)
                continuation?.Invoke();
            else
                continuations += continuation;
        }

        internal void Start()
        {
            State |= AsyncRequestState.Started;
            startTime = Time.unscaledTime;
            OnStarted();
        }

        internal void Update()
        {
            // E.g. with Timeout 5 and a start at 10 s, the first Update after 15 s fails the
            // request and skips OnUpdate.
            if (Timeout > 0 && Time.unscaledTime - startTime > Timeout)
            {
                Fail($"Timed out after {Timeout} s.");
                return;
            }

            OnUpdate();
        }

        protected void Success()
        {
            Complete(AsyncRequestState.Success);
        }

        public void Fail(string error)
        {
            // Keeps the first Error, so a later Fail cannot replace the message.
            if (IsCompleted)
                return;

            Error = error;
            Complete(AsyncRequestState.Fail);
        }

        public void Fail(Exception exception)
        {
            Fail(exception.Message);
        }

        private void Complete(AsyncRequestState outcome)
        {
            if (IsCompleted)
                return;

            // The outcome is added to Started, so ToString shows both flags, e.g. "Started, Fail".
            State |= outcome;
            OnCompleted();
            // Clearing before invoking means each continuation runs once, and a ContinueWith made
            // inside one runs at once.
            Action then = continuations;
            continuations = null;
            then?.Invoke();
        }

        protected virtual void OnStarted() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnCompleted() { }

        public override string ToString()
        {
            return IsFail ? $"{GetType().Name}: {State} ({Error})" : $"{GetType().Name}: {State}";
        }
    }

    /// <summary>
    /// A request that produces a typed Result.
    /// </summary>
    public abstract class AsyncRequest<T> : AsyncRequest
    {
        public T Result { get; protected set; }
    }
}
