/*
 * Loads the saved Profile once, from JSON under PlayerPrefs key "Profile", and keeps the game's
 * static tables in Game. Each setter changes one profile field and rewrites the whole profile.
 * Money changes then also notify OnMoneyChanged listeners.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Parameterless handler type used by Data's change events.
    /// </summary>
    public delegate void ProfileHandler();

    [Serializable]
    public class Profile
    {
        public Localization.PseudoLanguage lang;
        /// <summary>
        /// New profiles start with the default skin name from GameData.
        /// </summary>
        public string skin = GameData.DefaultSkin;
        public float money;
        public string nick = string.Empty;
        public int radios;
    }

    /// <summary>
    /// The player's profile, kept in PlayerPrefs and saved on every change, and the game's data.
    /// </summary>
    public class Data
    {
        private const string ProfileKey = "Profile";

        public Profile Profile { get; }
        public GameData Game { get; } = new GameData();

        public event ProfileHandler OnMoneyChanged = delegate { };
        public event ProfileHandler OnRadiosChanged = delegate { };

        public Data()
        {
            string saved = PlayerPrefs.GetString(ProfileKey);
            // GetString returns "" for a missing key, which gives a fresh profile on first run.
            Profile = saved == string.Empty ? new Profile() : JsonUtility.FromJson<Profile>(saved);
        }

        public void Save()
        {
            PlayerPrefs.SetString(ProfileKey, JsonUtility.ToJson(Profile));
        }

        public void AddMoney(int val)
        {
            // Goes through SetMoney so it saves and notifies: 50 money plus AddMoney(100) stores
            // 150.
            SetMoney(Profile.money + val);
        }

        public void SetMoney(float val)
        {
            Profile.money = val;
            Save();
            // Raised after the save, so listeners see the stored value.
            OnMoneyChanged();
        }

        public void SetSkin(string skin)
        {
            Profile.skin = skin;
            Save();
        }

        public void SetLanguage(Localization.PseudoLanguage lang)
        {
            Profile.lang = lang;
            Save();
        }
    }
}
