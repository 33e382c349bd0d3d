/*
 * Routes platform messages to ConfirmationMenu. A message counts as showing whenever the
 * confirmation menu is open, and new messages wait until it closes.
 */
using DrariRel;
using System;
using UnityEngine;

public class G2PlatformSystemMessenger : PlatformSystemMessengerBase
{
    protected override bool IsShowingMessage => GameSettings.IN_CONFIRMATION_MENU;

    protected override bool IsReadyToShowMessage => !IsShowingMessage;

    protected override void OnShowOverlay (string message)
    {
        ConfirmationMenu.OverlayMessage(message);
    }

    protected override void OnDiscardOverlay ()
    {
        ConfirmationMenu.Hide();
    }

    /// <summary>
    /// The message text is unused; any open confirmation menu is hidden.
    /// </summary>
    protected override void OnDiscardMessage (string message)
    {
        ConfirmationMenu.Hide();
    }

    protected override void OnShowConfirm (string message, string okButtonText, Action okButtonCallback)
    {
        ConfirmationMenu.ConfirmationMessage(message, okButtonText, okButtonCallback);
    }

    protected override void OnShowPrompt (string message, string yesButtonText, string noButtonText, Action yesButtonCallback, Action noButtonCallback)
    {
        // The menu's single boolean result is split into the yes or no callback, where true
        // selects yes and either callback may be null.
        ConfirmationMenu.PromptMessage(message, yesButtonText, noButtonText, (value) =>
        {
            if (value)
            {
                yesButtonCallback?.Invoke();
            }
            else
            {
                noButtonCallback?.Invoke();
            }
        }, true);
    }
}
