/*
 * Logs in to PlayFab with an id kept in PlayerPrefs, so one device keeps one account across runs.
 * Actions that need the login wait in onLogin until the success callback sets PlayFabClientId.
 * SetNick saves the local profile and sends the display name, reporting a taken name to the main
 * screen.
 */
using System;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Logs in to the backend with a custom id kept in PlayerPrefs and sets the display name.
    /// </summary>
    public class PlayFabClient
    {
        private const string CustomIdKey = "CustomId";

        /// <summary>
        /// Starts as an empty action, so invoking it is valid with no waiters.
        /// </summary>
        private Action onLogin = () => { };

        public string PlayFabClientId { get; private set; }

        public void Login()
        {
            string customId = PlayerPrefs.GetString(CustomIdKey);
            // On first run a new GUID in "N" format (32 hex digits, no hyphens) is made and
            // stored.
            if (customId == string.Empty)
            {
                customId = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(CustomIdKey, customId);
            }

            // CreateAccount makes the account on first login with a new id.
            PlayFabClientAPI.LoginWithCustomID(
                new LoginWithCustomIDRequest { CustomId = customId, CreateAccount = true },
                result =>
                {
                    // The id is set before the waiters run, so anything queued later runs at once.
                    PlayFabClientId = result.PlayFabId;
                    onLogin();
                },
                error => Debug.LogError(error.ErrorMessage));
        }

        /// <summary>
        /// Runs the action once the login has answered: at once if it already has.
        /// </summary>
        public void WhenLoggedIn(Action action)
        {
            // A non-null id means login already succeeded.
            if (PlayFabClientId != null)
                action();
            else
                onLogin += action;
        }

        public void SetNick(string nick)
        {
            Boot.Data.Save();
            PlayFabClientAPI.UpdateUserTitleDisplayName(
                new UpdateUserTitleDisplayNameRequest { DisplayName = nick },
                result => { },
                error =>
                {
                    // A taken name goes to UIMain; other errors are only logged.
                    if (error.Error == PlayFabErrorCode.NameNotAvailable)
                        Boot.Get<UIMain>().NameNotAvalible();
                    else
                        Debug.LogError(error.ErrorMessage);
                });
        }
    }
}
