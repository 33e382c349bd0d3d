/*
 * ShowMessage sets or refreshes a timed overlay, and ShowMessageOk and ShowMessageYesNo queue
 * dialogs. A subclass supplies the drawing hooks and reports whether a dialog is still up and
 * whether the game can show one. Update runs each frame. It expires the overlay, forgets a dialog
 * the subclass has closed, shows a waiting overlay, and otherwise takes the oldest queued dialog,
 * so dialogs come out in the order they were queued. Answer callbacks and DiscardMessage both
 * clear the current dialog so that the next one can follow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DrariRel
{
    /// <summary>
    /// Queues the platform's system messages and shows them one at a time through the game's hooks
    /// once the game is ready. An overlay stays up while it is asked for again within its duration
    /// (seconds, unscaled), and messages wait behind it.
    /// </summary>
    public abstract class PlatformSystemMessengerBase : MonoBehaviour
    {
        private class Message
        {
            public string text, okText, yesText, noText;
            public Action onOk, onYes, onNo;
            /// <summary>
            /// Picks OnShowPrompt with the yes/no texts and callbacks, or OnShowConfirm with the ok
            /// ones; the other fields stay null.
            /// </summary>
            public bool isPrompt;
        }

        private readonly List<Message> pending = new List<Message>();
        /// <summary>
        /// The dialog on screen, or null; Update dequeues only while this is null, so one dialog is
        /// up at a time.
        /// </summary>
        private Message current;
        private string overlay;
        /// <summary>
        /// False while overlay text waits for IsReadyToShowMessage; it tells Update and ShowMessage
        /// whether the hook has already run for this overlay.
        /// </summary>
        private bool overlayShown;
        private float overlayUntil;

        protected abstract bool IsShowingMessage { get; }
        protected abstract bool IsReadyToShowMessage { get; }
        protected abstract void OnShowOverlay(string message);
        protected abstract void OnDiscardOverlay();
        protected abstract void OnDiscardMessage(string message);
        protected abstract void OnShowConfirm(string message, string okButtonText, Action okButtonCallback);
        protected abstract void OnShowPrompt(string message, string yesButtonText, string noButtonText, Action yesButtonCallback, Action noButtonCallback);

        public void ShowMessage(string message, float duration)
        {
            // The deadline is refreshed even for the same text, so repeated calls keep the overlay
            // up: duration 2 at time 10 hides it on the first frame after 12.
            overlayUntil = Time.unscaledTime + duration;
            if (overlay == message)
                return;

            overlay = message;
            // An overlay already on screen gets the new text straight away; otherwise Update shows
            // it once the game is ready.
            if (overlayShown)
                OnShowOverlay(message);
        }

        public void ShowMessageOk(string message, string okText, Action onOk)
        {
            pending.Add(new Message { text = message, okText = okText, onOk = onOk });
        }

        public void ShowMessageYesNo(string message, string yesText, string noText, Action onYes, Action onNo)
        {
            pending.Add(new Message { text = message, yesText = yesText, noText = noText, onYes = onYes, onNo = onNo, isPrompt = true });
        }

        /// <summary>
        /// Drops a queued message with this text, or closes it when it is the one showing.
        /// </summary>
        public void DiscardMessage(string message)
        {
            // Removes every queued message with equal text, not just the first.
            pending.RemoveAll(m => m.text == message);

            if (current != null && current.text == message)
            {
                current = null;
                OnDiscardMessage(message);
            }
        }

        protected virtual void Update()
        {
            if (overlay != null && Time.unscaledTime > overlayUntil)
            {
                overlay = null;
                if (overlayShown)
                {
                    overlayShown = false;
                    OnDiscardOverlay();
                }
            }

            // A dialog the subclass closed on its own frees the slot for the next one.
            if (current != null && !IsShowingMessage)
                current = null;

            if (overlay != null)
            {
                if (!overlayShown && IsReadyToShowMessage)
                {
                    overlayShown = true;
                    OnShowOverlay(overlay);
                }
                // Returning here keeps queued dialogs waiting for as long as overlay text is set,
                // even before it can be drawn.
                return;
            }

            if (pending.Count == 0 || current != null || !IsReadyToShowMessage)
                return;

            Message next = pending[0];
            pending.RemoveAt(0);
            current = next;

            if (next.isPrompt)
                OnShowPrompt(next.text, next.yesText, next.noText, () => Answer(next, next.onYes), () => Answer(next, next.onNo));
            else
                OnShowConfirm(next.text, next.okText, () => Answer(next, next.onOk));
        }

        private void Answer(Message message, Action callback)
        {
            // A late answer after a discard, or after another dialog took over, leaves current
            // alone; the callback still runs.
            if (current == message)
                current = null;
            callback?.Invoke();
        }
    }
}
