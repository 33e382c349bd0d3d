/*
 * Initializes the platform layer, loads save data whenever storage is available, and pauses the
 * game while the platform is constrained or suspended. The first instance is kept and later copies
 * destroy themselves. Three coroutines started in Awake handle the ongoing work. One imports live
 * localization, one watches controller connections and shows disconnect and reconnect prompts, and
 * one watches sign-in and reloads the main menu when a different user signs in. RequestUserChange
 * tells the sign-in loop through changeUserCompleted that a sign-out was expected. Update also
 * decides mouse cursor visibility from recent input.
 */
using DrariRel;
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class G2PlatformManager : MonoBehaviour
{

    public static G2PlatformManager Instance { get; private set; }

    /// <summary>
    /// Prevents re-showing the suspend message every frame; cleared by DiscardSuspendMessage.
    /// </summary>
    private bool showingSuspendMessage;
    /// <summary>
    /// Records that this class caused the pause, so it only lifts a pause it set itself.
    /// </summary>
    private bool pausingWhileConstrained;

    /// <summary>
    /// Both flags are set by prompt callbacks and polled by UpdateInputDevices.
    /// </summary>
    private bool ignoreControllerDisconnected;
    private bool wasControllerDisconnected;

    /// <summary>
    /// changeUserRequested blocks overlapping requests. changeUserCompleted lets the expected
    /// sign-out skip the re-sign-in prompt. The nullable response stays null until the yes/no
    /// prompt is answered.
    /// </summary>
    private bool changeUserRequested;
    private bool changeUserCompleted;
    private bool? userChangeWarningResponse;

    /// <summary>
    /// Absolute unscaled time until which the sign-in notice is shown.
    /// </summary>
    private float userReSignCooldown;

    /// <summary>
    /// True after a PlayerPrefs load completes; false after storage loss or before a re-sign-in.
    /// </summary>
    public bool IsSaveDataAvailable { get; private set; }

    public event Action SaveDataLoaded;

    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        // Platform must be initialized before the storage check, and later OnEnable reads
        // Platform.Manager.
        Platform.Init();

        // If storage is not ready yet, the OnStorageAvailable handler subscribed in OnEnable loads
        // the data later.
        if (Platform.Storage.Available)
            LoadSaveData();

        StartCoroutine(UpdateLocalization());

        StartCoroutine(UpdateInputDevices());

        StartCoroutine(UpdateUsers());
    }

    private void AssertPlatform()
    {
    }

    private void OnEnable()
    {
        Platform.Manager.OnGameSuspended += OnGameSuspended;
        Platform.OnStorageAvailable += LoadSaveData;
        Platform.OnStorageUnavailable += ClearSaveData;
    }

    private void ClearSaveData()
    {
        IsSaveDataAvailable = false;
    }

    private void OnDisable()
    {
        Platform.Manager.OnGameSuspended -= OnGameSuspended;
        Platform.OnStorageAvailable -= LoadSaveData;
        Platform.OnStorageUnavailable -= ClearSaveData;
    }

    private void OnGameSuspended()
    {
        God.SetPaused(true);
    }

    private void Update()
    {
        // Pauses only when the game is not already paused. A pause the player set is therefore not
        // lifted when the constraint ends, because pausingWhileConstrained stays false.
        if(Platform.IsGameConstrained && !GameSettings.GAMEPAUSED && !pausingWhileConstrained)
        {
            pausingWhileConstrained = true;
            God.SetPaused(true);
        }
        else if(!Platform.IsGameConstrained && pausingWhileConstrained)
        {
            pausingWhileConstrained = false;
            God.SetPaused(false);
        }

        // Shown once per suspension; confirming it calls DiscardSuspendMessage, which unpauses.
        if(Platform.IsGameSuspended && !showingSuspendMessage)
        {
            showingSuspendMessage = true;
            Platform.SystemMessenger.ShowMessageOk(TextBank.Get("warning_game_suspended"), TextBank.Get("continue"), DiscardSuspendMessage);
        }

        UpdateMouseCursor();
    }

    public void LoadSaveData()
    {
        // OnSaveDataLoaded runs only after the asynchronous load finishes.
        Platform.PlayerPrefs.Load().ContinueWith(OnSaveDataLoaded);
    }

    private void OnSaveDataLoaded()
    {
        IsSaveDataAvailable = true;

        SaveDataLoaded?.Invoke();
    }

    private void DiscardSuspendMessage()
    {
        showingSuspendMessage = false;
        God.SetPaused(false);
    }

    private IEnumerator UpdateLocalization()
    {
        if (!Platform.Features.IsLiveLocalizationUpdateSupported())
            yield break;

        I2.Loc.LocalizationManager.InitializeIfNeeded();

        // Only the first language source is refreshed.
        I2.Loc.LanguageSourceData source = I2.Loc.LocalizationManager.Sources[0];

        // Google updates the file a bit later so we will delay a little bit
        yield return new WaitForSeconds(source.GoogleUpdateDelay);

        source.Import_Google(true, false);
    }

    private IEnumerator UpdateInputDevices()
    {
        // Holds player indexes whose disconnect prompt was dismissed without reconnecting, so they
        // are not prompted again until every controller is back.
        List<int> ignorePlayerController = new List<int>();

        while (!Platform.IsInitialized)
            yield return null;

        while (true)
        {
            while (!Platform.User.Authenticated)
                yield return null;

            int playerId;

            // Example: player 1 loses its controller, and the prompt appears. If "continue" is
            // pressed first, index 1 is ignored and the loop restarts. If it reconnects first, the
            // reconnect confirmation is shown instead.
            if (!AreInputDevicesConnected(ignorePlayerController, out playerId))
            {
                wasControllerDisconnected = true;
                ignoreControllerDisconnected = false;

                string dcMessage = TextBank.Get(Platform.Features.GetControllerDisconnectedPromptStringKey());

                Platform.SystemMessenger.ShowMessageOk(dcMessage, TextBank.Get("continue"), DiscardControllerReconnect);

                // Uses the overload without an ignore list, so it waits until every player's
                // controller is connected.
                while (!AreInputDevicesConnected() && !ignoreControllerDisconnected)
                    yield return null;

                if (ignoreControllerDisconnected)
                {
                    ignorePlayerController.Add(playerId);
                    continue;
                }
                else
                {

                    // The disconnect prompt is removed before the reconnect confirmation, and the
                    // loop waits for that confirmation.
                    Platform.SystemMessenger.DiscardMessage(dcMessage);

                    string rcMessage = TextBank.Get(Platform.Features.GetControllerReconnectedPromptStringKey());

                    Platform.SystemMessenger.ShowMessageOk(rcMessage, TextBank.Get("confirm"), ConfirmControllerReconnect);

                    while (wasControllerDisconnected)
                        yield return null;
                }
            }
            else
            {
                // The list is cleared only once all controllers are connected, ignored ones
                // included.
                if(AreInputDevicesConnected())
                    ignorePlayerController.Clear();
            }

            yield return null;
        }
    }

    private void DiscardControllerReconnect()
    {
        ignoreControllerDisconnected = true;
    }

    private void ConfirmControllerReconnect()
    {
        wasControllerDisconnected = false;
    }

    private bool AreInputDevicesConnected()
    {
        if (God.IKKS.Count == 0)
            return Platform.Features.IsActiveControllerConnected();

        for (int i = 0; i < God.IKKS.Count; i++)
        {
            Ikk ikk = God.IKKS[i].IKK;

            if (!Platform.Features.IsActiveControllerConnected(ikk.rewired))
                return false;
        }

        return true;
    }

    private bool AreInputDevicesConnected(List<int> ignoreList, out int playerId)
    {
        playerId = -1;

        // With no players, playerId stays -1. A previously dismissed no-player disconnect put -1
        // in the list, so this returns true and no longer prompts.
        if (God.IKKS.Count == 0)
            return (ignoreList != null && ignoreList.Contains(playerId)) || Platform.Features.IsActiveControllerConnected();

        for (int i = 0; i < God.IKKS.Count; i++)
        {
            // The index i is the player's position in God.IKKS and is what gets reported and
            // ignored.
            if (ignoreList != null && ignoreList.Contains(i))
                continue;

            Ikk ikk = God.IKKS[i].IKK;

            if (!Platform.Features.IsActiveControllerConnected(ikk.rewired))
            {
                playerId = i;
                return false;
            }
        }

        return true;
    }

    private void UpdateMouseCursor()
    {
        // Cursor rules: no mouse means hidden, keyboard or mouse last used means shown, and no
        // joysticks means shown. Otherwise it hides after more than 4 seconds of mouse idleness;
        // for example, last active at 10.0 and now 14.5 gives 4.5 and hides it.
        Mouse mouse = ReInput.controllers.Mouse;

        if (mouse == null || !mouse.isConnected)
        {
            Cursor.visible = false;
            return;
        }

        ControllerType lastControllerType = ReInput.controllers.GetLastActiveControllerType();

        if (lastControllerType == ControllerType.Keyboard || lastControllerType == ControllerType.Mouse)
        {
            Cursor.visible = true;
            return;
        }

        if (ReInput.controllers.joystickCount == 0)
        {
            Cursor.visible = true;
            return;
        }

        double mouseIdleSeconds = ReInput.time.unscaledTime - mouse.GetLastTimeActive();

        if (mouseIdleSeconds > 4.0)
        {
            Cursor.visible = false;
            return;
        }

        Cursor.visible = true;
        return;
    }

    public void RequestUserChange(Action onUserChangedCallback)
    {
        // Ignored while a change is already in progress.
        if (changeUserRequested)
            return;

        StartCoroutine(UserChange(onUserChangedCallback));
    }

    private IEnumerator UserChange(Action onUserChangedCallback)
    {
        Debug.Log("[Platfrom] User change requested");

        changeUserRequested = true;

        // Waits for any open confirmation menu so the warning does not collide with it.
        while (GameSettings.IN_CONFIRMATION_MENU)
            yield return null;

        // The data-loss warning is shown only when players exist. Answering no clears the request
        // and aborts.
        if (God.IKKS.Count > 0)
        {
            Debug.Log("[Platfrom] User change data loss warning");

            userChangeWarningResponse = null;

            string message = TextBank.Get("warning_user_change_data_loss");

            Platform.SystemMessenger.ShowMessageYesNo(
                message, TextBank.Yes(), TextBank.No(),
                () => { userChangeWarningResponse = true; },
                () => { userChangeWarningResponse = false; });

            while (!userChangeWarningResponse.HasValue)
                yield return null;

            if (userChangeWarningResponse == false)
            {
                changeUserRequested = false;
                yield break;
            }
        }

        Debug.Log("[Platfrom] User change started");

        God.PrepareForSceneChange();

        // An empty-text message is shown each frame until storage stops being busy.
        while (Platform.Storage.IsBusy)
        {
            Platform.SystemMessenger.ShowMessage(string.Empty, 2);
            yield return null;
        }

        onUserChangedCallback?.Invoke();

        // Marks the next sign-out as expected; UpdateUsers clears the flag once a user is
        // authenticated again.
        changeUserCompleted = true;
        changeUserRequested = false;

        Debug.Log("[Platfrom] User change finished");
    }

    private IEnumerator UpdateUsers()
    {
        while (!Platform.IsInitialized)
            yield return null;

        while (!Platform.User.Authenticated)
            yield return null;

        AssertPlatform();

        // Remembers the signed-in user so a different user signing in later can be detected.
        ulong activeUserId = Platform.User.UserID;

        string msgUserConfirm = TextBank.Get("confirm_no_user");
        string msgNewUser = TextBank.Get("new_user_restarting");

        while (true)
        {
            if(changeUserCompleted && Platform.User.Authenticated)
                changeUserCompleted = false;

            if (Platform.User.Authenticated && Platform.User.UserID != activeUserId)
            {
                activeUserId = Platform.User.UserID;
            }

            // An unexpected sign-out: prompt for sign-in again.
            if (!Platform.User.Authenticated && changeUserCompleted == false)
            {
                while (GameSettings.IN_CONFIRMATION_MENU)
                    yield return null;

                // Remembered so the same user's return only unpauses a game that was not paused
                // before.
                bool pausedBeforeSignin = GameSettings.GAMEPAUSED;

                // The notice stays for at least one second of unscaled time before sign-in is
                // requested.
                userReSignCooldown = Time.unscaledTime + 1.0f;

                while (userReSignCooldown > Time.unscaledTime)
                {
                    Platform.SystemMessenger.ShowMessage(msgUserConfirm, 4);
                    yield return null;
                }
	            
                // Cleared so the new-user wait below lasts until OnSaveDataLoaded sets it again.
                IsSaveDataAvailable = false;
                Platform.User.RequestSignIn();

                yield return null;
                		
                while (Platform.User.IsSigningIn)
                {
                    Platform.SystemMessenger.ShowMessage(msgUserConfirm, 4);
                    yield return null;
                }

                yield return null;

                if (Platform.User.Authenticated)
                {
                    // A different user waits for save data and then returns to the main menu; the
                    // same user just resumes.
                    if (activeUserId != Platform.User.UserID)
                    {
                        while (IsSaveDataAvailable == false)
                        {
                            Platform.SystemMessenger.ShowMessage(msgNewUser, 2);
                            yield return null;
                        }

                        activeUserId = Platform.User.UserID;
                        LoadMenu();
                    }
                    else
                    {
                        yield return null;

                        if (!pausedBeforeSignin)
                        {
                            God.SetPaused(false);
                        }
                    }
                }
            }

            yield return null;
        }
    }

    private void LoadMenu()
    {
        God.PrepareForSceneChange();

        MusicBrain.Play("menu");
        GameSettings.GoToMainMenu();
    }
}
